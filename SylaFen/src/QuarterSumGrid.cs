using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>분기합계표 그리드 — 구분 + 3개월/합계 표</summary>
public static class QuarterSumGrid
{
    private static readonly Color BgA = Color.White;
    private static readonly Color BgB = Color.FromArgb(240, 244, 250);
    private static readonly Color BgTot = Color.FromArgb(232, 238, 250);
    /// <summary>
    /// The four leading columns (code, sangho, name, taxno) are assumed to exist already; with
    /// split, the 구분 column sits at index 4, which MergeLook reads.
    /// </summary>
    private const int FIX = 4;

    /// <summary>split=true 이면 구분(공급가/부가세/합계) 컬럼을 먼저 추가하고 고정열 병합 표시를 건다.
    /// 이어서 3개월 + 합계 컬럼을 추가한다.</summary>
    public static void AddColumns(DataGridView g, bool split, System.Func<string, int, DataGridViewContentAlignment, DataGridViewColumn> mk)
    {
        if (split) g.Columns.Add(mk("구분", 64, DataGridViewContentAlignment.MiddleCenter));
        foreach (var m in new[] { "2개월전", "1개월전", "당월", "합계" })
            g.Columns.Add(mk(m, 110, DataGridViewContentAlignment.MiddleRight));
        GridSortHelper.Exclude(g);
        // 공급가/부가세 행의 고정열은 가로 경계 없이 그려 한 묶음으로 보이게 함
        if (split)
        {
            // Removing before adding keeps a single handler when AddColumns runs again on the same
            // grid.
            g.CellPainting -= MergeLook;
            g.CellPainting += MergeLook;
        }
    }

    /// <summary>고정 4열(인덱스 0~3)에서 공급가/부가세 행일 때만 동작 — 그 외 열은 손대지 않음.</summary>
    private static void MergeLook(object? sender, DataGridViewCellPaintingEventArgs e)
    {
        var g = (DataGridView)sender!;
        if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
        // Cells[FIX] is the 구분 column only when split added it; the Count check keeps the index
        // valid.
        if (e.ColumnIndex >= FIX || g.Columns.Count <= FIX) return;          // 고정열 아님 → 그대로
        // Null or empty values become "", so total rows without a 구분 text keep normal borders.
        string cur = Convert.ToString(g.Rows[e.RowIndex].Cells[FIX].Value)?.Trim() ?? "";
        if (cur != "공급가" && cur != "부가세") return;                        // 공급가/부가세 행 아님 → 그대로
        // Only the bottom/top borders are dropped, so the 공급가 and 부가세 rows read as one block with
        // the 합계 row below; the right edge is redrawn next.
        e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.Border);
        // 테두리 없이 그린 뒤 셀 우측 경계선만 추가로 그림
        using (var pen = new Pen(g.GridColor))
        {
            var br = e.CellBounds;
            e.Graphics.DrawLine(pen, br.Right - 1, br.Top, br.Right - 1, br.Bottom - 1);
        }
        e.Handled = true;
    }

    /// <summary>헤더 텍스트를 조회 월에 맞게</summary>
    public static void SetHeaders(DataGridView g, bool split, DateTime d1, DateTime d2, DateTime d3)
    {
        // Month columns start after the four fixed columns, plus one when 구분 is present: index 4
        // without split, 5 with it.
        int i = FIX + (split ? 1 : 0);
        // Returns silently if AddColumns has not built all four month/total columns yet.
        if (g.Columns.Count < i + 4) return;
        g.Columns[i].HeaderText = $"2개월전({d1:MM}월)"; g.Columns[i + 1].HeaderText = $"1개월전({d2:MM}월)";
        g.Columns[i + 2].HeaderText = $"당월({d3:MM}월)"; g.Columns[i + 3].HeaderText = "합계";
    }

    /// <summary>거래처 1묶음 추가 (split 시 공급가/부가세/합계 3행, 아니면 1행). a1/v1=2개월전, a2/v2=1개월전, a3/v3=당월</summary>
    public static void AddCust(DataGridView g, bool split, int grp, string code, string sangho, string name, string taxno,
        decimal a1, decimal v1, decimal a2, decimal v2, decimal a3, decimal v3)
    {
        // Alternates background by group number so each customer's three split rows share one
        // colour.
        var bg = grp % 2 == 0 ? BgA : BgB;
        AddBlock(g, split, bg, false, code, sangho, name, taxno, a1, v1, a2, v2, a3, v3);
    }

    /// <summary>총계 행 추가</summary>
    public static void AddTotal(DataGridView g, bool split,
        decimal a1, decimal v1, decimal a2, decimal v2, decimal a3, decimal v3)
        => AddBlock(g, split, BgTot, true, "", "합계", "", "", a1, v1, a2, v2, a3, v3);

    private static void AddBlock(DataGridView g, bool split, Color bg, bool bold, string code, string sangho, string name, string taxno,
        decimal a1, decimal v1, decimal a2, decimal v2, decimal a3, decimal v3)
    {
        if (split)
        {
            Row(g, bg, bold, code, sangho, name, taxno, "공급가", a1, a2, a3);
            Row(g, bg, bold, "", "", "", "", "부가세", v1, v2, v3);
            // Each month's 합계 row is supply plus VAT, e.g. 100,000 + 10,000 = 110,000.
            Row(g, bg, bold, "", "", "", "", "합계", a1 + v1, a2 + v2, a3 + v3);
        }
        else Row(g, bg, bold, code, sangho, name, taxno, null, a1 + v1, a2 + v2, a3 + v3);
    }

    private static void Row(DataGridView g, Color bg, bool bold, string code, string sangho, string name, string taxno,
        string? gubun, decimal m1, decimal m2, decimal m3)
    {
        var vals = new List<object> { code, sangho, name, taxno };
        if (gubun != null) vals.Add(gubun);
        // The last cell is the three-month sum of whatever m1..m3 this row holds.
        vals.Add(Fmt(m1)); vals.Add(Fmt(m2)); vals.Add(Fmt(m3)); vals.Add(Fmt(m1 + m2 + m3));
        int i = g.Rows.Add(vals.ToArray());
        var r = g.Rows[i];
        r.DefaultCellStyle.BackColor = bg;
        if (bold) r.DefaultCellStyle.Font = new Font(g.Font, FontStyle.Bold);
    }

    /// <summary>
    /// Thousands separators and at most two decimals; 1234.50 shows as "1,234.5" and 0 as "0".
    /// </summary>
    private static string Fmt(decimal v) => v.ToString("#,##0.##");
}
