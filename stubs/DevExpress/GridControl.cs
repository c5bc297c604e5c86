// Stand-in for DevExpress' WPF grid (DevExpress.Xpf.Grid.GridControl): the two calls that the VAT panel makes.
namespace DevExpress.Xpf.Grid
{
    public class GridControl
    {
        public void RefreshData()
        {
        }

        public void UpdateGroupSummary()
        {
        }
    }
}
