// Stand-in for Telerik's RadBusyIndicator: used only as a content host, so a WPF ContentControl.
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadBusyIndicator : ContentControl
{
}
