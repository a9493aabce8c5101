/*
 * The companies of the signed-in user, as the main window's header lists them; LoadCompanies takes them from
 * the user.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class CompaniesViewModel : ObservableObject
{
    private readonly ILoginUser _loginUser;

    [ObservableProperty]
    private List<DtoCompany> _companies = new();

    public CompaniesViewModel(ILoginUser loginUser)
    {
        _loginUser = loginUser;
    }

    public Task<bool> LoadCompanies()
    {
        Companies = _loginUser.Companies ?? new();
        return Task.FromResult(true);
    }
}
