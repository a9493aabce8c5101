/*
 * Code-behind for the dashboard of invoice totals, whose constructor only loads the XAML laying
 * out six total tiles.
 */
using System.Windows;
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.Views
{
    /// <summary>
    /// Interaction logic for DashboardView.xaml
    /// </summary>
    public partial class DashboardView : UserControl
    {
        public DashboardView()
        {
            InitializeComponent();
        }
    }
}
