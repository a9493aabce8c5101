// Stand-in for Telerik's RadGridView: a WPF DataGrid.
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadGridView : DataGrid
{
}
