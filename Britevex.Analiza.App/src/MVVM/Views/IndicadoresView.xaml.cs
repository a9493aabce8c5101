/*
 * Code-behind for the indicators screen, whose constructor only loads its XAML, an empty grid.
 */
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.Views
{
    /// <summary>
    /// Interaction logic for IndicadoresView.xaml
    /// </summary>
    public partial class IndicadoresView : UserControl
    {
        public IndicadoresView()
        {
            InitializeComponent();
        }
    }
}
