namespace SylaFen.Core.Models;

/// <summary>
/// Outcome of LoginService.LoginAsync: Success stays false with a Message until every step passes;
/// on success it carries the main database connection string and its LOG000 row.
/// </summary>
public class LoginContext
{
    public string? CustId { get; set; }
    public string? SaupCd { get; set; }
    public string? DbGubun { get; set; }
    public string? EmpCd { get; set; }
    public bool Success { get; set; }
    public string? Message { get; set; }
    public string? MainDbConnectionString { get; set; }
    public Log000Row? MainDb { get; set; }
}
