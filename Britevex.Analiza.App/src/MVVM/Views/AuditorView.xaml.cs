/*
 * Code-behind for the auditor screen, whose constructor only loads the XAML holding a logo image.
 */
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.Views
{
    /// <summary>
    /// Interaction logic for AuditorView.xaml
    /// </summary>
    public partial class AuditorView : UserControl
    {
        public AuditorView()
        {
            InitializeComponent();
        }
    }
}
