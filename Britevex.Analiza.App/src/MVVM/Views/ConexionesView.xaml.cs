/*
 * Code-behind for the connections screen, whose constructor only loads its XAML, an empty grid.
 */
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.Views
{
    /// <summary>
    /// Interaction logic for ConexionesView.xaml
    /// </summary>
    public partial class ConexionesView : UserControl
    {
        public ConexionesView()
        {
            InitializeComponent();
        }
    }
}
