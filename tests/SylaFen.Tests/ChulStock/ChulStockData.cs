using System.Reflection;
using System.Text.RegularExpressions;

namespace SylaFen.Tests.ChulStock;

/// <summary>Rows the shipment/stock/delivery screens read (business place 0001, day 2026-01-05), and small
/// helpers that fill a screen's date boxes and press its search as a user would.</summary>
public static class ChulStockData
{
    public static void Seed()
    {
        TestDb.Exec(@"INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES
            ('0001','M','01','본센터'), ('0001','M','02','제2센터'), ('0000','M','01','본센터'), ('0000','L','L1','A열'),
            ('0001','P','B1','영업1부'), ('0001','C','K1','1호차'), ('0001','O','O1','시장사입')");
        TestDb.Exec(@"INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020, lot_020, eagaa_020, custcd_020, orgb_020, stop_020, ancnt_020) VALUES
            ('P1','사과','10kg','BOX',10,'L1',1000,'S1','시장사입','거래',90), ('P2','배','5kg','EA',1,'L1',500,'S1','','거래',0),
            ('P3','Kiwi','1kg','EA',1,'L1',300,'S1','','거래',0)");
        TestDb.Exec(@"INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, buse_030, car_030, custgb_030, stop_030) VALUES
            ('0001','C1','가나상회','B1','K1','매출처',''), ('0001','S1','다라농산','B1','','매입처','')");
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, jpcd_120, junno_120, seq_120, gubun_120, vatgb_120, boxqty_120, eaqty_120, cnt_120,
                slboxga_120, sleaga_120, amt_120, vat_120, hap_120, ibhap_120, buse_120, car_120, prtchul_120, chasu_120, prt_120, center_120) VALUES
            ('0001','20260105','C1','P1',1,1,'매출','과세',1,10,10,10000,1000,20000,2000,22000,15000,'B1','K1',0,0,'오전','01'),
            ('0001','20260105','C1','P2',1,2,'매출','면세',0,3,NULL,0,500,1500,0,1500,900,'B1','K1',0,0,'오전','01')");
        TestDb.Exec(@"INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, eaibgo_310, eamvibgo_310, eaibbp_310, easale_310, easlbp_310, eamvchulgo_310, easilsa_310) VALUES
            ('0001','20260100','01','P1',100,0,0,0,0,0,0), ('0001','20260105','01','P1',0,0,0,20,0,0,-2),
            ('0001','20260105','01','P2',10,0,0,3,0,0,0), ('0001','20260105','01','P3',4,0,0,0,0,0,0)");
        TestDb.Exec("INSERT INTO WJ160 (ymd_160, frcenter_160, tocenter_160, jpcd_160, boxqty_160, eaqty_160) VALUES ('20260105','01','02','P1',1,2)");
        TestDb.Exec(@"INSERT INTO WJ180 (saup_180, ymd_180, center_180, jpcd_180, junno_180, seq_180, hunbox_180, hunea_180, silsabox_180, silsaea_180, bubox_180, buea_180)
            VALUES ('0001','20260105','01','P1',1,1,0,80,0,78,0,-2)");
        TestDb.Exec("INSERT INTO WJ190 (saup_190, ymd_190, center_190, jpcd_190, hunea_190, silsaea_190, buea_190) VALUES ('0001','20260105','01','P1',80,78,-2)");
        TestDb.Exec(@"INSERT INTO WJ320 (saup_320, ymd_320, custcd_320, slamt_320, slvat_320, slhap_320, slcash_320, slwonhap_320) VALUES ('0001','20260105','C1',20000,2000,22000,5000,15000)");
        TestDb.Exec(@"INSERT INTO WJ1201 (saup_1201, ymd_1201, custcd_1201, junno_1201, delchk_1201, prt_1201, prtcnt_1201, prtchul_1201)
            VALUES ('0001','20260105','C1',1,0,'오전',0,0)");
        TestDb.Exec("INSERT INTO SEP020 (sacd_020, magam_020, junsave_020, junprt_020, outsave_020, outprt_020, segum_020) VALUES ('QUATAFEN',1,1,1,1,1,1)");
    }

    private static IEnumerable<FieldInfo> Fields(object o)
    {
        for (var t = o.GetType(); t != null && t != typeof(Form); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                yield return f;
    }

    /// <summary>Types the day into every year/month/day box of the screen (single day or both ends of a range).</summary>
    public static void SetDates(Form f, string yy, string mm, string dd)
    {
        foreach (var fi in Fields(f))
        {
            if (fi.GetValue(f) is not TextBox tb) continue;
            var m = Regex.Match(fi.Name, @"^_?txt(St|Ed|ST|ED|Start|End)?(YY|MM|DD|Yy|Mm|Dd)$");
            if (!m.Success) continue;
            tb.Text = m.Groups[2].Value.ToUpper() switch { "YY" => yy, "MM" => mm, _ => dd };
        }
    }

    /// <summary>Presses the screen's search button (조회).</summary>
    public static void Search(Form f)
    {
        foreach (var fi in Fields(f))
        {
            if (fi.Name != "btnSearch" && fi.Name != "_btnSearch") continue;
            switch (fi.GetValue(f))
            {
                case ToolStripButton tsb: tsb.PerformClick(); return;
                case Button b: b.PerformClick(); return;
            }
        }
        foreach (var fi in Fields(f))
        {
            switch (fi.GetValue(f))
            {
                case ToolStripButton tsb when tsb.Text.StartsWith("조회"): tsb.PerformClick(); return;
                case Button b when b.Text.StartsWith("조회"): b.PerformClick(); return;
            }
        }
        throw new InvalidOperationException(f.GetType().Name + " has no search button");
    }

    /// <summary>Presses the button (tool bar or plain) whose field name is given.</summary>
    public static void Press(Form f, string name)
    {
        switch (Fields(f).FirstOrDefault(fi => fi.Name.TrimStart('_') == name)?.GetValue(f))
        {
            case ToolStripButton tsb: tsb.PerformClick(); break;
            case Button b: b.PerformClick(); break;
            default: throw new InvalidOperationException(f.GetType().Name + " has no " + name);
        }
    }

    /// <summary>Sets conditions "field=value;field=value": a combo gets the item starting with the value
    /// ("K1 1호차"), a text box the value.</summary>
    public static void Pick(Form f, string picks)
    {
        foreach (var p in picks.Split(';'))
        {
            string name = p.Split('=')[0], value = p.Split('=')[1];
            switch (Fields(f).First(fi => fi.Name.TrimStart('_') == name).GetValue(f))
            {
                case ComboBox cbo: cbo.SelectedIndex = cbo.Items.Cast<object>().Select(o => o.ToString()).ToList().FindIndex(t => t!.StartsWith(value)); break;
                case TextBox tb: tb.Text = value; break;
            }
        }
    }

    public static List<DataGridView> Grids(Form f) => Fields(f).Select(fi => fi.GetValue(f)).OfType<DataGridView>().ToList();

    public static List<string> Cells(DataGridView g) =>
        g.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => Convert.ToString(c.Value) ?? "").ToList();
}

/// <summary>Answers the message boxes a screen shows as a user confirming its job would: 예 (Yes) where the box
/// asks, otherwise closes it (also the print options and the print preview).</summary>
public sealed class YesAnswerer : IDisposable
{
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 50 };

    public YesAnswerer()
    {
        _timer.Tick += (_, _) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || (f.GetType().Namespace?.StartsWith("SylaFen") == true && f is not PrintChoiceDialog)) continue;
                var yes = All(f).OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.Text.Replace("&", "") is "Yes" or "예");
                if (yes != null) yes.PerformClick(); else f.Close();
            }
        };
        _timer.Start();
    }

    private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    public void Dispose() { _timer.Stop(); _timer.Dispose(); }
}
