/*
 * Header of the main window: shows the signed-in user and the companies it is given, raises
 * CompanyChangedEvent with the company chosen, ClicEmpresasLinkEvent from the companies link and
 * CloseSessionEvent from the sign-out button.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Britevex.Analiza.App.Controls.Events;
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Controls;

public partial class FHeader : UserControl
{
    /// <summary>
    /// Registered without metadata, so the user name is null until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty UserNameProperty =
        DependencyProperty.Register(nameof(UserName), typeof(string), typeof(FHeader));

    /// <summary>
    /// Typed as IEnumerable, so any collection can be bound here; only DtoCompany items lead to
    /// CompanyChangedEvent.
    /// </summary>
    public static readonly DependencyProperty CompaniesProperty =
        DependencyProperty.Register(nameof(Companies), typeof(IEnumerable), typeof(FHeader));

    public string UserName { get => (string)GetValue(UserNameProperty); set => SetValue(UserNameProperty, value); }
    public IEnumerable Companies { get => (IEnumerable)GetValue(CompaniesProperty); set => SetValue(CompaniesProperty, value); }

    public event CompanyChangedEventHandler CompanyChangedEvent;
    public event EventHandler ClicEmpresasLinkEvent;
    public event EventHandler CloseSessionEvent;

    public FHeader()
    {
        InitializeComponent();
    }

    private void Empresas_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // A cleared selection (SelectedItem null) or an item that is not a DtoCompany raises
        // nothing, so subscribers only ever receive a real company.
        if (((ComboBox)sender).SelectedItem is DtoCompany company)
        {
            CompanyChangedEvent?.Invoke(this, company);
        }
    }

    /// <summary>
    /// Both click handlers pass EventArgs.Empty, and with no subscriber the `?.` makes the click do
    /// nothing.
    /// </summary>
    private void Empresas_Click(object sender, RoutedEventArgs e) => ClicEmpresasLinkEvent?.Invoke(this, EventArgs.Empty);

    private void CerrarSesion_Click(object sender, RoutedEventArgs e) => CloseSessionEvent?.Invoke(this, EventArgs.Empty);
}
