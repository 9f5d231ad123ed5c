/*
 * Supplies the main SQL Server connection string; the default OpenMain builds a connection from it
 * and returns it already open.
 */
using Microsoft.Data.SqlClient;

namespace SylaFen.Core.Data;

public interface IDbConnectionProvider
{
    /// <summary>메인 MSSQL 연결문자열.</summary>
    string GetMainConnectionString();

    SqlConnection OpenMain()
    {
        var cn = new SqlConnection(GetMainConnectionString());
        cn.Open();
        return cn;
    }
}
