// Stand-in for DevExpress's server-mode data sources (DevExpress.Xpf.Core.ServerMode in DevExpress.Xpf.Core.v20.2).
using System.Windows;

namespace DevExpress.Xpf.Core.ServerMode
{
    public class EntityServerModeDataSource : FrameworkElement
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(EntityServerModeDataSource));

        /// <summary>
        /// Data only holds what is set on it; unlike DevExpress, nothing here loads it from
        /// QueryableSource.
        /// </summary>
        public object Data { get => GetValue(DataProperty); set => SetValue(DataProperty, value); }

        public static readonly DependencyProperty QueryableSourceProperty =
            DependencyProperty.Register("QueryableSource", typeof(object), typeof(EntityServerModeDataSource));
    }
}
