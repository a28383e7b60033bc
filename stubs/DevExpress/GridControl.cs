// Stand-in for the DevExpress grid: a WPF DataGrid that can be told to show its rows anew.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : DataGrid
    {
        /// <summary>Shows the current values of the bound rows.</summary>
        public void RefreshData()
        {
            CommitEdit(DataGridEditingUnit.Row, true);
            Items.Refresh();
        }
    }
}
