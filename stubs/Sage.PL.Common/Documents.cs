// Stand-in for the suite's common WPF and service contracts (Sage.PL.Common.*) that the sale documents use: dirty-check view model, validation info, messages, progress, closing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Sage.PL.Common.Wpf.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DirtyCheckAttribute : Attribute
    {
    }
}

namespace Sage.PL.Common.Wpf.Validation.ErrorInformation
{
    public enum ErrorSeverity
    {
        Warning,
        Error,
        Critical
    }

    public class ValidationErrorInfo
    {
        public string Message { get; set; }

        public string PropertyName { get; set; }

        public ErrorSeverity Severity { get; set; }
    }
}

namespace Sage.PL.Common.Wpf.ViewModel
{
    using Sage.PL.Common.Wpf.Attributes;
    using Sage.PL.Common.Wpf.Validation.ErrorInformation;

    public delegate List<ValidationErrorInfo> ValidationMethod(ViewModelBase viewModel, string propertyName);

    /// <summary>A view model that remembers the values of its [DirtyCheck] properties and tells when they change.</summary>
    public abstract class DirtyCheckViewModel : ViewModelBase
    {
        private readonly List<ValidationMethod> validationPolicies = new List<ValidationMethod>();
        private Dictionary<string, object> snapshot = new Dictionary<string, object>();

        protected void RegisterValidationPolicy(ValidationMethod method) => validationPolicies.Add(method);

        /// <summary>The errors of every registered policy.</summary>
        public IEnumerable<ValidationErrorInfo> ValidationErrors =>
            validationPolicies.SelectMany(p => p(this, null) ?? new List<ValidationErrorInfo>()).ToList();

        private IEnumerable<PropertyInfo> DirtyCheckProperties =>
            GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.IsDefined(typeof(DirtyCheckAttribute), true));

        private bool isDirty;

        public virtual void AcceptChanges()
        {
            snapshot = DirtyCheckProperties.ToDictionary(p => p.Name, p => p.GetValue(this));
            isDirty = false;
        }

        public virtual bool IsDirty
        {
            get => isDirty || DirtyCheckProperties.Any(p => !snapshot.TryGetValue(p.Name, out var old) || !Equals(old, p.GetValue(this)));
            set
            {
                if (isDirty == value)
                    return;
                isDirty = value;
                IsDirtyChanged?.Invoke(this, value);
            }
        }

        public event EventHandler<bool> IsDirtyChanged;

        protected void TrackIsObservableCollectionDirty(System.Collections.Specialized.INotifyCollectionChanged collection)
        {
            if (collection != null)
                collection.CollectionChanged += OnTrackedCollectionChanged;
        }

        protected void UntrackIsObservableCollectionDirty(System.Collections.Specialized.INotifyCollectionChanged collection)
        {
            if (collection != null)
                collection.CollectionChanged -= OnTrackedCollectionChanged;
        }

        private void OnTrackedCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => isDirty = true;
    }
}
