// Stand-in for the suite's common contracts (Sage.PL.Common.Interfaces.*, Sage.PL.Common.Business.Interfaces.Tags.*): card-index features and tags.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Common.Business.Interfaces.Tags.DTO;
using Sage.PL.Common.Interfaces.Entities;
using Sage.PL.Common.Interfaces.Events;

namespace Sage.PL.Common.Interfaces.CardIndex
{
    public interface ICardIndexFeaturesSwitch
    {
        bool NewFormsCardIndexAvailable { get; }
    }

    public enum SetTagsMethod
    {
        SetTags,
        SetKinds
    }

    public interface ICardIndexTagRepository<T>
    {
    }
}

namespace Sage.PL.Common.Interfaces.Entities
{
    public class CardIndexTag
    {
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
    }
}

namespace Sage.PL.Common.Interfaces.Events
{
    public class TagsCleanupEventArgs : EventArgs
    {
        public TagsCleanupEventArgs(string owner)
        {
            Owner = owner;
        }

        public string Owner { get; }
    }

    public delegate void TagsCleanupEventHandler(object sender, TagsCleanupEventArgs e);
}

namespace Sage.PL.Common.Business.Interfaces.Tags.DTO
{
    public class Tag
    {
        public string Shortcut { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }
}

namespace Sage.PL.Common.Business.Interfaces.Tags.Repositories
{
    public interface ICachedTagsRepository
    {
        event TagsCleanupEventHandler CleanupRequested;
        IEnumerable<Tag> Get(string owner);
        IEnumerable<Tag> Get(string owner, Func<Tag, bool> predicate);

        void RegisterTags(string owner, global::System.Guid tagsRootId);
    }

    /// <summary>The tags of each owner: the owner's tags root as registered, its tags from the company database as (TagsRootId, Tag).</summary>
    public class CachedTagsRepository : ICachedTagsRepository
    {
        private readonly Dictionary<string, global::System.Guid> roots = new Dictionary<string, global::System.Guid>();

        public event TagsCleanupEventHandler CleanupRequested;

        public IEnumerable<Tag> Get(string owner) =>
            roots.TryGetValue(owner, out var root) ? Sage.PL.Common.CompanyDatabase.Table<(global::System.Guid TagsRootId, Tag Tag)>().Where(r => r.TagsRootId == root).Select(r => r.Tag).ToList() : new List<Tag>();

        public IEnumerable<Tag> Get(string owner, Func<Tag, bool> predicate) => Get(owner).Where(predicate).ToList();

        public void RegisterTags(string owner, global::System.Guid tagsRootId) => roots[owner] = tagsRootId;
    }
}
