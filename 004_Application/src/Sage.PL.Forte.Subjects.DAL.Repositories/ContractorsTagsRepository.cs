/*
 * Presents contractor tags from a shared cached tag repository as card-index tags and assigns tags
 * to contractors by id. Reads filter the cache by the contractor owner name and show each tag
 * under the visible form of its shortcut, and assigning maps that visible form back to a shortcut.
 * Cleanup requests from the cache are passed on only when they concern contractors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Common.Business.Interfaces.Tags.DTO;
using Sage.PL.Common.Business.Interfaces.Tags.Repositories;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.Entities;
using Sage.PL.Common.Interfaces.Events;
using Sage.PL.Common.Tools;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects.Contractors;

namespace Sage.PL.Forte.Subjects.DAL.Repositories
{

    public class ContractorsTagsRepository : ICardIndexTagRepository<Contractor>
    {
        private readonly ICachedTagsRepository tagRepository;



        public event TagsCleanupEventHandler CleanupRequested;

        /// <summary>
        /// Re-raises the cache's cleanup request with its original sender and arguments, but only
        /// for the contractor owner; requests for other owners are dropped here.
        /// </summary>
        private void TagRepository_ClearTagsRequested(object sender, TagsCleanupEventArgs e)
        {
            if (e.Owner == TagOwnerName.Contractor)
            {
                CleanupRequested?.Invoke(sender, e);
            }
        }

        public ContractorsTagsRepository(ICachedTagsRepository tagRepository)
        {
            this.tagRepository = tagRepository;
            this.tagRepository.CleanupRequested += TagRepository_ClearTagsRequested;
        }

        public IEnumerable<CardIndexTag> GetAllTags()
        {
            var tags = this.tagRepository.Get(TagOwnerName.Contractor);
            return tags.Select(MapToCardIndexTag);
        }

        public IEnumerable<CardIndexTag> GetAvailableTags()
        {
            // Keeps only tags whose IsActive is true, while GetAllTags also returns inactive ones.
            var tags = this.tagRepository.Get(TagOwnerName.Contractor, t => t.IsActive);
            return tags.Select(MapToCardIndexTag);
        }

        public void SetTag(int id, string tag)
        {
            try
            {
                var identifier = new CIdentifier(id, Guid.Empty);
                // Finds the first contractor tag whose visible shortcut equals the given text; if
                // none matches, First throws and the empty catch below leaves the contractor
                // unchanged.
                var tagShortcut = this.tagRepository.Get(TagOwnerName.Contractor).First(x => ConvertTag(x) == tag).Shortcut;
                FContractors.SetZnacznikKh(identifier, tagShortcut);
            }
            catch (Exception)
            {
            }
        }

        public void SetTags(IEnumerable<int> iterator, string tag)
        {
            foreach (var id in iterator)
            {
                // Each id repeats the full tag lookup, and a failure for one id does not stop the
                // rest.
                this.SetTag(id, tag);
            }
        }

        public SetTagsMethod SetTagsMethodSelector()
        {
            return SetTagsMethod.SetKinds;
        }

        private static CardIndexTag MapToCardIndexTag(Tag x)
        {
            return new CardIndexTag()
            {
                Name = ConvertTag(x),
                IsActive = x.IsActive,
                Description = x.Name
            };
        }

        private static string ConvertTag(Tag arg) => MarkerHelper.GetVisibleValue(arg.Shortcut);
    }

    public static class TagOwnerName
    {
        public const string Contractor = nameof(Contractor);
    }



}
