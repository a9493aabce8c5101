// Stand-in for Telerik's RadDataPager: a WPF Control holding the Source it pages. No PageSize is
// set anywhere, which means no paging, so it only keeps the Source.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadDataPager : Control
{
    public static readonly DependencyProperty SourceProperty =
        DependencyProperty.Register(nameof(Source), typeof(IEnumerable), typeof(RadDataPager));

    public IEnumerable Source { get => (IEnumerable)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
}
