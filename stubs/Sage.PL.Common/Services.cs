// Stand-in for the suite's common service contracts (Sage.PL.Common.Interfaces.*, Sage.PL.Users, Sage.PL.Company): messages, progress, closing, card-index details, login and company data.
using System;
using System.Collections.Generic;

namespace Sage.PL.Common.Interfaces
{
    public interface IAskBeforeClose { }
    public interface IClosingAware { }
}

namespace Sage.PL.Common.Interfaces.CardIndex
{

    public interface ICardIndexDetailsViewModel { }
    public interface ICardIndexIdentifiersRepository { }
    public interface ICardIndexLastViewedItemsRepository
    {
        System.Threading.Tasks.Task SaveLastViewedItemsAsync(string cardIndexName, int itemId);
    }

    /// <summary>The last viewed items of each card index, kept in the company database as (CardIndexName, ItemId), the latest last.</summary>
    public class CardIndexLastViewedItemsRepository : ICardIndexLastViewedItemsRepository
    {
        public System.Threading.Tasks.Task SaveLastViewedItemsAsync(string cardIndexName, int itemId)
        {
            var rows = Sage.PL.Common.CompanyDatabase.Table<(string CardIndexName, int ItemId)>();
            lock (rows)
            {
                rows.Remove((cardIndexName, itemId));
                rows.Add((cardIndexName, itemId));
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
    public interface ICommonLayoutSettingsService { }
}

namespace Sage.PL.Common.Interfaces.ViewModels
{
    public interface ICurrentItemTracking
    {
        dynamic GetCurrentItemId();
    }
}

namespace Sage.PL.Users.Interfaces.Services
{
    /// <summary>The working context of a query: the connection it holds until disposed.</summary>
    public class WorkingContext : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

namespace Sage.PL.Company.Interfaces.Services
{

}

namespace Sage.PL.Common.Application
{
    public static class EnumExtensions
    {
        /// <summary>The [Description] of an enum value, or its name.</summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return attribute?.Description ?? value.ToString();
        }
    }
}
