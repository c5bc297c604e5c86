// Stand-in for the suite's WPF foundation (Sage.PL.Common.Wpf.*): view-model base with attribute validation, filter view model, relay command, validation attributes.
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Sage.PL.App.Interfaces.Navigation;

namespace Sage.PL.Common.Wpf.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>The messages of every property whose validation attributes fail.</summary>
        public virtual string Error =>
            string.Join(Environment.NewLine, GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.IsDefined(typeof(ValidationAttribute), true))
                .Select(p => this[p.Name])
                .Where(message => !string.IsNullOrEmpty(message)));

        public virtual string this[string columnName]
        {
            get
            {
                var property = GetType().GetProperty(columnName, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                    return string.Empty;
                var value = property.GetValue(this);
                return string.Join(Environment.NewLine, property.GetCustomAttributes<ValidationAttribute>(true)
                    .Where(a => !a.IsValid(value))
                    .Select(a => a.FormatErrorMessage(columnName)));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>One list filter and the query that it filters.</summary>
    public class FilterViewModel<T> : ViewModelBase where T : IFilter
    {
        public T Filter { get; set; }

        public IQueryable Query { get; set; }

        public string Name => Filter?.Name;

        public void Refresh() => OnPropertyChanged(nameof(Query));
    }
}

namespace Sage.PL.Common.Wpf.Commands
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public void OnCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter) => execute(parameter);
    }
}

namespace Sage.PL.Common.Wpf.Validation.Attributes
{
    public class RequiredAttribute : global::System.ComponentModel.DataAnnotations.RequiredAttribute
    {
    }

    public class PhoneAttribute : ValidationAttribute
    {
        public override bool IsValid(object value) =>
            string.IsNullOrEmpty(value as string) || new System.ComponentModel.DataAnnotations.PhoneAttribute().IsValid(value);
    }

    public class EmailAttribute : ValidationAttribute
    {
        public override bool IsValid(object value) =>
            string.IsNullOrEmpty(value as string) || new EmailAddressAttribute().IsValid(value);
    }
}
