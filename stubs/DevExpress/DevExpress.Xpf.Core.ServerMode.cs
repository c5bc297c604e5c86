// Stand-in for DevExpress's server-mode data source (DevExpress.Xpf.Core.ServerMode): a WPF element that holds a queryable source.
using System.Windows;

namespace DevExpress.Xpf.Core.ServerMode
{
    public class EntityServerModeDataSource : FrameworkElement
    {
        public static readonly DependencyProperty QueryableSourceProperty =
            DependencyProperty.Register("QueryableSource", typeof(object), typeof(EntityServerModeDataSource));
    }
}
