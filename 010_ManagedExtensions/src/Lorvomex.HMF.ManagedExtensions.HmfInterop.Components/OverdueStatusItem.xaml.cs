/*
 * Code-behind for a status-bar control whose dock side is fixed at Right. Its button click opens
 * the overdue list through the navigator passed to the constructor.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    /// <summary>
    /// Interaction logic for OverdueStatusItem.xaml
    /// </summary>
    public partial class OverdueStatusItem : UserControl
    {
        private IHmfNavigator hmfNavigator;

        public OverdueStatusItem(IHmfNavigator hmfNavigator)
        {
            InitializeComponent();
            this.hmfNavigator = hmfNavigator;
        }

        public string DockSide
        {
            get { return "Right"; }
        }

        /// <summary>
        /// Delegates directly to the navigator; there is no state check here.
        /// </summary>
        private void OpenOverdueListButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            hmfNavigator.OpenOverdueList();
        }
    }
}
