// Stand-in for the suite's Sage.PL.App.Interfaces.DTO: the parameters that the card indexes and the details views hand to their commands.
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.App.Interfaces.DTO
{
    /// <summary>A command's parameter and the view model of the view that sent it.</summary>
    public class CommandParameterWithParent
    {
        public object Parameter { get; set; }
        public object Parent { get; set; }
    }

    /// <summary>A parameter made of the sources of the sending view: a contract is asked of the first source that implements it.</summary>
    public class CommandParameterWithSources : CommandParameterWithParent
    {
        public List<object> Sources { get; } = new List<object>();

        public void SetSources(IEnumerable<object> newSources)
        {
            Sources.Clear();
            Sources.AddRange(newSources ?? Enumerable.Empty<object>());
        }

        public T GetInterface<T>() where T : class => Parent as T ?? Sources.OfType<T>().FirstOrDefault();
    }

    public class CardIndexCommandParam : CommandParameterWithSources
    {
        public object CurrentItem { get; set; }
        public int? CurrentItemId { get; set; }
    }

    public class DetailsViewCommandParam : CommandParameterWithSources
    {
    }
}
