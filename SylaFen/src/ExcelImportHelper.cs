/*
 * Reads the first worksheet of an Excel workbook as plain strings. OpenFirstSheet picks the reader
 * by file extension. A .xls file goes through ExcelDataReader and is loaded completely into an
 * in-memory grid up front; any other file opens as a ClosedXML workbook that is queried on demand.
 * ExcelSheet holds one of these two backends, Text and ToRows check which one is set, and Dispose
 * releases the workbook.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ClosedXML.Excel;
using ExcelDataReader;
using Microsoft.VisualBasic;

namespace SylaFen
{
    public static class ExcelImportHelper
    {
        public const string Filter =
            "엑셀 파일(*.xlsx;*.xls)|*.xlsx;*.xls|모든 파일(*.*)|*.*";

        public static ExcelSheet OpenFirstSheet(string filePath)
        {
            // Only a case-insensitive ".xls" extension selects the legacy reader. Every other
            // extension, or none, is opened with ClosedXML.
            bool xls = Path.GetExtension(filePath ?? "").ToLowerInvariant() == ".xls";
            return xls ? ExcelSheet.FromXls(filePath) : ExcelSheet.FromXlsx(filePath);
        }

        // [의도] ExcelDataReader 는 EUC-KR/CP949 문서형 .xls 를 읽으려면 CodePages 인코딩이 등록돼 있어야 한다. (프로세스 1회)
        private static bool _cpRegistered;
        internal static void EnsureCodePages()
        {
            if (_cpRegistered) return;
            try { System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); } catch { }
            // The flag is set even if registration throws, so registration is attempted once per
            // process.
            _cpRegistered = true;
        }
    }

    /// <summary>엑셀 첫 시트 읽기.
    /// .xlsx=ClosedXML, .xls=ExcelDataReader. 셀 주소("C8")로 값 조회, 전체 행 반환.</summary>
    public class ExcelSheet : IDisposable
    {
        private XLWorkbook _wb;
        private IXLWorksheet _ws;
        private List<string[]> _grid;            // [의도] .xls 경로(ExcelDataReader) — 0기반 행/열

        private ExcelSheet() { }

        internal static ExcelSheet FromXlsx(string path)
        {
            var s = new ExcelSheet();
            s._wb = new XLWorkbook(path);
            s._ws = s._wb.Worksheet(1);
            return s;
        }

        internal static ExcelSheet FromXls(string path)
        {
            ExcelImportHelper.EnsureCodePages();
            var s = new ExcelSheet();
            s._grid = new List<string[]>();
            // FileShare.ReadWrite allows opening a file that another program still holds open for
            // writing.
            using (var fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var rd = ExcelReaderFactory.CreateReader(fs))
            {
                // Read moves through the rows of the current result set only, and NextResult is
                // never called, so only the first sheet is loaded. Each row keeps its own
                // FieldCount length.
                while (rd.Read())
                {
                    int n = rd.FieldCount;
                    var row = new string[n];
                    for (int i = 0; i < n; i++) row[i] = CellToText(rd.GetValue(i));
                    s._grid.Add(row);
                }
            }
            return s;
        }

        private static string CellToText(object v)
        {
            if (v == null || v is DBNull) return "";
            if (v is double d)
            {
                // Whole numbers below 1e15 print without decimals, so 12.0 becomes "12". Other
                // numbers round to at most two places in the current culture, so 3.14159 becomes
                // "3.14".
                if (d == Math.Floor(d) && Math.Abs(d) < 1e15)
                    return ((long)Math.Round(d)).ToString();
                return d.ToString("0.##");
            }
            if (v is DateTime dt) return dt.ToString("yyyy-MM-dd");
            return v.ToString();
        }

        /// <summary>단일 주소 셀 값. 텍스트 반환(없으면 "").</summary>
        public string Text(string addr)
        {
            if (_ws != null) return _ws.Cell(addr).GetString();
            int c = 0, r = 0;
            // Example for the .xls grid: "C8" gives column 3 and row 8 and is read from
            // _grid[7][2]. Addresses past the row's length or the grid's end give "".
            if (!SplitAddr(addr, out c, out r)) return "";
            if (r < 1 || r > _grid.Count) return "";
            var row = _grid[r - 1];
            if (c < 1 || c > row.Length) return "";
            return row[c - 1] ?? "";
        }

        /// <summary>전체 사용영역을 [행][열]으로 반환.</summary>
        public List<string[]> ToRows()
        {
            // The .xls path returns the internal list itself, so changes made by the caller show
            // up in later calls.
            if (_grid != null) return _grid;          // .xls
            var list = new List<string[]>();
            if (_ws == null) return list;
            var used = _ws.RangeUsed();
            if (used == null) return list;
            int lastRow = used.LastRow().RowNumber();
            int lastCol = used.LastColumn().ColumnNumber();
            // Rows and columns start at 1 wherever the used range begins, so leading empty rows
            // and columns come back as empty strings. Every row has lastCol entries.
            for (int r = 1; r <= lastRow; r++)
            {
                var row = new string[lastCol];
                for (int c = 1; c <= lastCol; c++)
                    row[c - 1] = _ws.Cell(r, c).GetString();
                list.Add(row);
            }
            return list;
        }

        /// <summary>"G8" → col/row 분리(1기반, B열=2).</summary>
        private static bool SplitAddr(string addr, out int col, out int row)
        {
            col = 0; row = 0;
            if (string.IsNullOrEmpty(addr)) return false;
            int i = 0;
            while (i < addr.Length && char.IsLetter(addr[i]))
            {
                // Letters form a base-26 number with A=1, so "AB" gives 1*26+2 = 28.
                col = col * 26 + (char.ToUpperInvariant(addr[i]) - 'A' + 1);
                i++;
            }
            if (col == 0 || i >= addr.Length) return false;
            // Fails when the letter part is missing, the row part is missing or not numeric, or
            // the row is 0.
            return int.TryParse(addr.Substring(i), out row) && row > 0;
        }

        public void Dispose()
        {
            try { _wb?.Dispose(); } catch { }
            _wb = null; _ws = null; _grid = null;
        }
    }
}
