// Stand-in for Telerik's RadListBox: a WPF ListBox.
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadListBox : ListBox
{
}
