/*
 * Verifies an employee's current password and writes the new one to both SEP010 and WJ050 inside a
 * single transaction on the main connection. ChangePasswordAsync rejects bad input before it opens
 * any connection, then reads, compares and updates under that same transaction. It reports the
 * outcome as a success flag with a Korean message rather than throwing.
 */
using Dapper;
using SylaFen.Core.Data;

namespace SylaFen.Core.Services;

/// <summary>
/// 비밀번호 변경 — SEP010(사용자 마스터) + WJ050(Sacd/사용자) 동시 갱신.
///
/// 검증 절차:
/// 1. 현재 비밀번호가 SEP010 .password 와 일치하는지 확인
/// 2. 신규 비밀번호 4~10글자 제약
/// 3. SEP010 + WJ050 양쪽 UPDATE (한 트랜잭션)
/// </summary>
public class AccountService
{
    private readonly IDbConnectionProvider _db;
    public AccountService(IDbConnectionProvider db) { _db = db; }

    public async Task<(bool ok, string message)> ChangePasswordAsync(string empCd, string oldPwd, string newPwd)
    {
        if (string.IsNullOrWhiteSpace(empCd)) return (false, "사원 정보가 없습니다.");
        // Null or whitespace-only input fails here, and length counts UTF-16 chars, so "abc" fails
        // and "abcd" passes.
        if (string.IsNullOrWhiteSpace(newPwd) || newPwd.Length < 4) return (false, "새 비밀번호는 4자 이상이어야 합니다.");
        if (newPwd.Length > 10) return (false, "새 비밀번호는 10자 이하로 입력하세요.");
        if (oldPwd == newPwd) return (false, "현재 비밀번호와 새 비밀번호가 동일합니다.");

        await using var sepConn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        await sepConn.OpenAsync();
        await using var tran = await sepConn.BeginTransactionAsync();
        try
        {
            // (1) 현재 비밀번호 확인
            var existing = await sepConn.QueryFirstOrDefaultAsync<string?>(
                "SELECT password FROM SEP010 WHERE empcd=@EmpCd",
                new { EmpCd = empCd }, tran);
            if (existing is null) return (false, "등록되지 않은 사원번호입니다.");
            // Ordinal, case-sensitive match against the trimmed stored value: stored "pass "
            // matches "pass" but not "PASS".
            if (!string.Equals(oldPwd ?? "", (existing ?? "").Trim(), StringComparison.Ordinal))
                return (false, "현재 비밀번호가 맞지 않습니다.");

            // (2) SEP010 UPDATE — 메인 커넥션 트랜잭션
            await sepConn.ExecuteAsync(
                "UPDATE SEP010 SET password=@NewPwd WHERE empcd=@EmpCd",
                new { NewPwd = newPwd, EmpCd = empCd }, tran);

            // (3) WJ050 UPDATE
            await sepConn.ExecuteAsync(
                "UPDATE WJ050 SET pass_050=@NewPwd WHERE sacd_050=@EmpCd",
                new { NewPwd = newPwd, EmpCd = empCd }, tran);

            // Both UPDATEs become visible together only at this commit.
            await tran.CommitAsync();
            return (true, "비밀번호가 변경되었습니다.");
        }
        catch (Exception ex)
        {
            // Any exception undoes both UPDATEs, and its message is returned to the caller.
            await tran.RollbackAsync();
            return (false, "변경 중 오류: " + ex.Message);
        }
    }
}
