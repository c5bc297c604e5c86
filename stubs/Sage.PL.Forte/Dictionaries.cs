// Stand-in for the suite's dictionaries services (Sage.PL.Forte.Dictionaries): the dictionaries and their elements that the structure tree keeps (FElements), and the multi-select dialog of a dictionary's elements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using Sage.PL.Forte.Dictionaries.Interfaces.Services;
using Sage.PL.Forte.Dictionary.Struct;

namespace Sage.PL.Forte.Dictionaries.Services
{
    /// <summary>A dictionary is the structure tree's element of its id.</summary>
    public class DictionaryService : IDictionaryService
    {
        public IResult GetDictionary(IIdentifier dictionaryId, out object dictionary)
        {
            FElements.GetElement(dictionaryId, out var element);
            dictionary = element;
            return element == null
                ? CResult.Failed("GetDictionary", $"Nie znaleziono słownika {dictionaryId}.")
                : new CResult("GetDictionary");
        }
    }

    /// <summary>A dictionary's elements are the structure tree's elements whose parent it is.</summary>
    public class ElementService : IElementService
    {
        internal static List<CElement> ElementsOf(Guid dictionaryId) =>
            FElements.FindElements(e => e is CElement element && element.Parent?.Id.GuidId == dictionaryId).Cast<CElement>().ToList();

        public IResult GetElements(ref ElementsDataTable elements, IIdentifier dictionaryId)
        {
            FElements.GetElement(dictionaryId, out var dictionary);
            if (dictionary == null)
                return CResult.Failed("GetElements", $"Nie znaleziono słownika {dictionaryId}.");
            foreach (var element in ElementsOf(dictionaryId.GuidId))
                elements.Rows.Add(new ElementsDataRow { CElement = element });
            return new CResult("GetElements");
        }
    }

    /// <summary>The dictionary's elements listed with the ones in `selected` (shortcuts separated by commas) ticked; OK hands the ticked ones back in the same form, Anuluj leaves `selected`.</summary>
    public class DictionaryUIService : IDictionaryUIService
    {
        public void ShowDictionaryElementsMultiSelectDialog(Guid dictionaryId, ref string selected, string title, string filter, bool singleSelect)
        {
            var shortcuts = (selected ?? string.Empty).Split(',').Select(s => s.Trim()).ToList();
            var list = new StackPanel();
            foreach (var element in ElementService.ElementsOf(dictionaryId))
                list.Children.Add(new CheckBox { Content = $"{element.Shortcut} - {element.Title}", Tag = element.Shortcut, IsChecked = shortcuts.Contains(element.Shortcut) });
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += new RoutedEventHandler(Confirm);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Children = { ok, new Button { Content = "Anuluj", IsCancel = true } } };
            var dialog = new Window { Title = title, SizeToContent = SizeToContent.WidthAndHeight, Content = new StackPanel { Children = { new ScrollViewer { Content = list, MaxHeight = 400 }, buttons } } };
            if (dialog.ShowDialog() != true)
                return;

            var ticked = new List<string>();
            foreach (var child in list.Children)
                if (child is CheckBox box && box.IsChecked == true)
                    ticked.Add((string)box.Tag);
            selected = string.Join(",", ticked);
        }

        private static void Confirm(object sender, RoutedEventArgs e) => Window.GetWindow((DependencyObject)sender).DialogResult = true;
    }
}
