// Stand-in for Telerik's RadButton: a WPF Button.
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadButton : Button
{
}
