/*
 * Code-behind for the XML manager screen, which shows processing status and a paged grid of
 * recently uploaded files.
 */
using Britevex.Analiza.App.MVVM.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.Views
{
    /// <summary>
    /// Interaction logic for GestorXmlView.xaml
    /// </summary>
    public partial class GestorXmlView : UserControl
    {
        public GestorXmlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each Loaded event calls OnLoad on the view model, and the null-conditional call skips it
        /// when no GestorXmlViewModel is bound.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
           (this.DataContext as GestorXmlViewModel)?.OnLoad();
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
