/*
 * Decides whether a user administers a company: owners always qualify, non-owners only with one
 * fixed RoleId, and a null company returns false.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public static class DtoExtensions
{
    public static bool UserIsAdmin(this DtoCompany company)
    {
        if (company is not null && company.IsOwner)
        {
            return true;
        }

        if (company is not null 
            && !company.IsOwner 
            && company.RoleId == "d83be32e-3968-403c-895c-2bec91172851")
        {
            return true;
        }

        return false;
    }
}
