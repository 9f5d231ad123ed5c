using SylaFen.Core.Data;

namespace SylaFen;

/// <summary>화면이 Core 서비스·저장소에 넘기는 연결 공급자: 로그인으로 정해진 메인(업무) DB.</summary>
public sealed class WinFormsDbConnectionProvider : IDbConnectionProvider
{
    public static readonly WinFormsDbConnectionProvider Instance = new();

    private WinFormsDbConnectionProvider() { }

    public string GetMainConnectionString() => AppGlobals.MainDbConnectionString;
}
