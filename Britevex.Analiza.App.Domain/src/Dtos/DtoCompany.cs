/*
 * Company entry as seen by one user, joining license data, ownership, service and instance ids,
 * display fields, role and status.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoCompany
{
    public string LicenseId { get; set; }
    public string LicenseCode { get; set; }
    public DateTime ExpirationDate { get; set; }
    /// <summary>
    /// UserIsAdmin reads this together with RoleId to decide admin rights.
    /// </summary>
    public bool IsOwner { get; set; }
    public string OwnerId { get; set; }
    public string ServiceId { get; set; }
    public string CompanyId { get; set; }
    public string InstanceId { get; set; }
    public string Name { get; set; }
    public string Rfc { get; set; }
    public bool IsFavorite { get; set; }
    public string Alias { get; set; }
    public string RoleId { get; set; }
    public int StatusId { get; set; }
}
