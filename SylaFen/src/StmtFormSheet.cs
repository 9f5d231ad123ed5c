/*
 * Prints sales transaction statements onto fixed A4 sheet layouts 4, 5 and 6 through
 * System.Drawing printing. The constructor picks a Layout from Make. Attach sets the paper and
 * hooks BeginPrint and PrintPage. BeginPrint expands every voucher into (voucher, page) pairs, and
 * each PrintPage call draws the pair at _idx, then advances it. A page draws the optional Geo
 * lines and fill boxes, then draws each Copy of the layout at its own vertical offsets with the
 * same voucher data. Coordinates are points, and U converts them to the 1/100-inch units the print
 * Graphics uses by default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// 거래명세서 "지정양식(시트)" 인쇄:
///   · 4번  Geo4  7컬럼, 공급자·공급받는자 두 묶음
///   · 5번  Geo5  9컬럼(박스/낱개/공급가/부가세/금액), 두 묶음
///   · 6번  Geo6  9컬럼, 한 묶음과 소계 줄
/// 좌표는 pt 단위이고 U 로 1/100 inch 로 바꾼다.
/// </summary>
public sealed class StmtFormSheet
{
    // 묶음 색(공급자 빨강·공급받는자 파랑)
    private static readonly Color Red  = Color.FromArgb(255, 0, 0);
    private static readonly Color Blue = Color.FromArgb(0, 0, 255);

    /// <summary>
    /// Vouchers to print, in print order; the constructor replaces null with an empty list.
    /// </summary>
    private readonly List<SaleStmtBatch.Voucher> _vs;
    /// <summary>
    /// When false, no lines, boxes or labels are drawn, only the voucher data.
    /// </summary>
    private readonly bool _draw;      // 양식(선·상자·라벨) 그림
    /// <summary>
    /// 0 prints prices, amounts and subtotals. 2 hides the total values. Any other value hides the
    /// price and amount columns but still prints the totals.
    /// </summary>
    private readonly int _mode;       // SaleStmtBatch.ContentMode
    /// <summary>
    /// Data for the right-hand block, the one under the vertical "공급자" title; the left block takes
    /// the voucher header.
    /// </summary>
    private readonly StmtFormVelbelix.Company _co;
    /// <summary>
    /// Position in _pages of the next page to print; BeginPrint sets it to 0.
    /// </summary>
    private int _idx;

    /// <summary>4번 양식의 선·상자. F=사각 채움 / H=가로선 / V=세로선.</summary>
    private const string Geo4 = "F20.4,155.2,586.3,168.6,C0C0C0;F20.4,181.8,586.3,195.3,C0C0C0;F20.4,208.5,586.3,221.9,C0C0C0;F20.4,235.1,586.3,248.5,C0C0C0;F20.4,261.7,586.3,275.2,C0C0C0;F20.4,288.4,586.3,301.9,C0C0C0;F20.4,315.1,586.3,328.5,C0C0C0;F20.4,561.3,586.3,574.8,C0C0C0;F20.4,588.0,586.3,601.4,C0C0C0;F20.4,614.6,586.3,628.1,C0C0C0;F20.4,641.3,586.3,654.7,C0C0C0;F20.4,667.9,586.3,681.3,C0C0C0;F20.4,694.5,586.3,708.0,C0C0C0;F20.4,721.2,586.3,734.6,C0C0C0;H20.4,586.3,421.5,0.1,000000;H21.6,587.4,41.5,2.3,FF0000;H21.6,249.8,62.0,0.7,FF0000;H21.6,587.4,75.5,2.3,FF0000;H35.9,316.6,88.5,0.7,FF0000;H330.6,585.1,88.5,0.7,FF0000;H35.9,316.6,102.0,0.7,FF0000;H330.6,585.1,102.0,0.7,FF0000;H35.9,316.6,115.0,0.7,FF0000;H330.6,585.1,115.0,0.7,FF0000;H21.6,587.4,128.5,2.3,FF0000;H21.6,587.4,142.0,2.3,FF0000;H21.6,587.4,342.0,2.3,FF0000;H21.6,585.1,355.0,0.7,FF0000;H21.6,587.4,368.5,2.3,FF0000;H21.6,585.1,381.5,0.7,FF0000;H21.6,587.4,395.0,2.3,FF0000;H21.6,587.4,448.5,2.3,0000FF;H21.6,249.8,468.0,0.7,0000FF;H21.6,587.4,481.5,2.3,0000FF;H35.9,316.6,494.5,0.7,0000FF;H330.6,585.1,494.5,0.7,0000FF;H35.9,316.6,508.0,0.7,0000FF;H330.6,585.1,508.0,0.7,0000FF;H35.9,316.6,521.5,0.7,0000FF;H330.6,585.1,521.5,0.7,0000FF;H21.6,587.4,534.5,2.3,0000FF;H21.6,587.4,548.0,2.3,0000FF;H21.6,587.4,748.0,2.3,0000FF;H21.6,585.1,761.0,0.7,0000FF;H21.6,587.4,774.5,2.3,0000FF;H21.6,585.1,788.0,0.7,0000FF;H21.6,587.4,801.0,2.3,0000FF;V40.4,396.2,20.5,2.3,FF0000;V447.2,802.3,20.5,2.3,0000FF;V76.4,127.4,35.5,0.7,FF0000;V129.7,140.8,35.5,0.7,FF0000;V143.1,340.6,35.5,0.7,FF0000;V482.6,533.6,35.5,0.7,0000FF;V535.9,546.9,35.5,0.7,0000FF;V549.2,746.8,35.5,0.7,0000FF;V76.4,127.4,76.0,0.7,FF0000;V369.5,382.0,76.0,0.7,FF0000;V482.6,533.6,76.0,0.7,0000FF;V775.7,788.2,76.0,0.7,0000FF;V115.6,127.4,207.5,0.7,FF0000;V521.7,533.6,207.5,0.7,0000FF;V88.9,102.2,230.0,0.7,FF0000;V115.6,127.4,230.0,0.7,FF0000;V129.7,140.8,230.0,0.7,FF0000;V143.1,340.6,230.0,0.7,FF0000;V369.5,393.9,230.0,0.7,FF0000;V495.1,508.4,230.0,0.7,0000FF;V521.7,533.6,230.0,0.7,0000FF;V535.9,546.9,230.0,0.7,0000FF;V549.2,746.8,230.0,0.7,0000FF;V775.7,800.0,230.0,0.7,0000FF;V42.7,74.2,249.5,0.7,FF0000;V88.9,102.2,249.5,0.7,FF0000;V449.5,480.3,249.5,0.7,0000FF;V495.1,508.4,249.5,0.7,0000FF;V129.7,140.8,296.5,0.7,FF0000;V143.1,340.6,296.5,0.7,FF0000;V369.5,393.9,296.5,0.7,FF0000;V535.9,546.9,296.5,0.7,0000FF;V549.2,746.8,296.5,0.7,0000FF;V775.7,800.0,296.5,0.7,0000FF;V76.4,127.4,316.5,0.7,FF0000;V129.7,140.8,316.5,0.7,FF0000;V143.1,340.6,316.5,0.7,FF0000;V482.6,533.6,316.5,0.7,0000FF;V535.9,546.9,316.5,0.7,0000FF;V549.2,746.8,316.5,0.7,0000FF;V76.4,127.4,330.0,0.7,FF0000;V482.6,533.6,330.0,0.7,0000FF;V129.7,140.8,350.0,0.7,FF0000;V143.1,340.6,350.0,0.7,FF0000;V535.9,546.9,350.0,0.7,0000FF;V549.2,746.8,350.0,0.7,0000FF;V76.4,127.4,374.5,0.7,FF0000;V482.6,533.6,374.5,0.7,0000FF;V129.7,140.8,409.0,0.7,FF0000;V143.1,340.6,409.0,0.7,FF0000;V369.5,393.9,409.0,0.7,FF0000;V535.9,546.9,409.0,0.7,0000FF;V549.2,746.8,409.0,0.7,0000FF;V775.7,800.0,409.0,0.7,0000FF;V115.6,127.4,475.5,0.7,FF0000;V129.7,140.8,475.5,0.7,FF0000;V143.1,340.6,475.5,0.7,FF0000;V369.5,393.9,475.5,0.7,FF0000;V521.7,533.6,475.5,0.7,0000FF;V535.9,546.9,475.5,0.7,0000FF;V549.2,746.8,475.5,0.7,0000FF;V775.7,800.0,475.5,0.7,0000FF;V115.6,127.4,497.0,0.7,FF0000;V521.7,533.6,497.0,0.7,0000FF;V42.7,74.2,521.5,0.7,FF0000;V88.9,102.2,521.5,0.7,FF0000;V449.5,480.3,521.5,0.7,0000FF;V495.1,508.4,521.5,0.7,0000FF;V42.7,396.2,586.5,2.3,FF0000;V449.5,802.3,586.5,2.3,0000FF";

    /// <summary>5번 양식의 선·상자. 끝에 ",d" 가 붙은 선은 점선.</summary>
    private const string Geo5 = "H15.8,582.8,437.0,0.1,000000;H17.0,583.9,47.0,2.3,0000FF;H17.0,201.3,67.5,0.7,0000FF;H17.0,583.9,82.0,2.3,0000FF;H32.6,250.5,96.5,0.7,0000FF;H272.6,275.3,96.5,0.7,FF0000;H275.3,581.6,96.5,0.7,0000FF;H32.6,250.5,111.0,0.7,0000FF;H272.6,275.3,111.0,0.7,FF0000;H275.3,581.6,111.0,0.7,0000FF;H32.6,250.5,125.5,0.7,0000FF;H272.6,275.3,125.5,0.7,FF0000;H275.3,581.6,125.5,0.7,0000FF;H17.0,583.9,140.0,2.3,0000FF;H17.0,583.9,154.0,2.3,0000FF;H17.5,581.0,168.0,0.7,0000FF,d;H17.5,581.0,182.0,0.7,0000FF,d;H17.5,581.0,195.5,0.7,0000FF,d;H17.5,581.0,209.5,0.7,0000FF,d;H17.5,581.0,223.5,0.7,0000FF,d;H17.5,581.0,237.5,0.7,0000FF,d;H17.5,581.0,251.5,0.7,0000FF,d;H17.5,581.0,265.5,0.7,0000FF,d;H17.5,581.0,279.5,0.7,0000FF,d;H17.5,581.0,293.0,0.7,0000FF,d;H17.5,581.0,307.0,0.7,0000FF,d;H17.5,581.0,321.0,0.7,0000FF,d;H17.5,581.0,335.0,0.7,0000FF,d;H17.5,581.0,349.0,0.7,0000FF,d;H17.0,583.9,363.0,2.3,0000FF;H17.0,581.6,376.5,0.7,0000FF;H17.0,583.9,390.5,2.3,0000FF;H17.0,583.9,404.5,2.3,0000FF;H17.0,583.9,464.0,2.3,FF0000;H17.0,201.3,483.5,0.7,FF0000;H17.0,583.9,497.0,2.3,FF0000;H32.6,250.5,510.0,0.7,FF0000;H271.9,275.4,510.0,0.7,0000FF;H275.4,323.6,510.0,0.7,FF0000;H323.6,326.6,510.0,0.7,0000FF;H326.6,581.6,510.0,0.7,FF0000;H32.6,250.5,523.5,0.7,FF0000;H271.9,275.4,523.5,0.7,0000FF;H275.4,323.6,523.5,0.7,FF0000;H323.6,326.6,523.5,0.7,0000FF;H326.6,581.6,523.5,0.7,FF0000;H32.6,250.5,537.0,0.7,FF0000;H271.9,275.4,537.0,0.7,0000FF;H275.4,323.6,537.0,0.7,FF0000;H323.6,326.6,537.0,0.7,0000FF;H326.6,581.6,537.0,0.7,FF0000;H17.0,583.9,550.0,2.3,FF0000;H17.0,583.9,564.0,2.3,FF0000;H17.5,581.0,578.0,0.7,FF0000,d;H17.5,581.0,592.0,0.7,FF0000,d;H17.5,581.0,606.0,0.7,FF0000,d;H17.5,581.0,620.0,0.7,FF0000,d;H17.5,581.0,633.5,0.7,FF0000,d;H17.5,581.0,647.5,0.7,FF0000,d;H17.5,581.0,661.5,0.7,FF0000,d;H17.5,581.0,675.5,0.7,FF0000,d;H17.5,581.0,689.5,0.7,FF0000,d;H17.5,581.0,703.5,0.7,FF0000,d;H17.5,581.0,717.0,0.7,FF0000,d;H17.5,581.0,731.0,0.7,FF0000,d;H17.5,581.0,745.0,0.7,FF0000,d;H17.5,581.0,759.0,0.7,FF0000,d;H17.0,583.9,773.0,2.3,FF0000;H17.0,581.6,787.0,0.7,FF0000;H17.0,583.9,801.0,2.3,FF0000;H17.0,583.9,814.5,2.3,FF0000;V46.0,405.8,16.0,2.3,0000FF;V462.7,815.9,16.0,2.3,FF0000;V83.2,139.0,32.5,0.7,0000FF;V141.3,152.9,32.5,0.7,0000FF;V155.2,361.7,32.5,0.7,0000FF;V498.1,549.1,32.5,0.7,FF0000;V551.4,563.0,32.5,0.7,FF0000;V565.3,771.8,32.5,0.7,FF0000;V391.9,403.5,52.0,0.7,0000FF;V802.0,813.6,52.0,0.7,FF0000;V83.2,139.0,71.0,0.7,0000FF;V498.1,549.1,71.0,0.7,FF0000;V125.9,139.0,156.0,0.7,0000FF;V391.9,403.5,156.0,0.7,0000FF;V537.0,549.1,156.0,0.7,FF0000;V802.0,813.6,156.0,0.7,FF0000;V96.8,111.4,177.0,0.7,0000FF;V125.9,139.0,177.0,0.7,0000FF;V141.3,152.9,177.0,0.7,0000FF;V155.2,361.7,177.0,0.7,0000FF;V510.6,523.9,177.0,0.7,FF0000;V537.2,549.1,177.0,0.7,FF0000;V551.4,563.0,177.0,0.7,FF0000;V565.3,771.8,177.0,0.7,FF0000;V48.2,80.9,201.0,0.7,0000FF;V96.8,111.4,201.0,0.7,0000FF;V391.9,403.5,201.0,0.7,0000FF;V464.9,495.8,201.0,0.7,FF0000;V510.6,523.9,201.0,0.7,FF0000;V802.0,813.6,201.0,0.7,FF0000;V141.3,152.9,228.0,0.7,0000FF;V155.2,361.7,228.0,0.7,0000FF;V551.4,563.0,228.0,0.7,FF0000;V565.3,771.8,228.0,0.7,FF0000;V83.2,139.0,250.0,0.7,0000FF;V141.3,152.9,250.0,0.7,0000FF;V155.2,361.7,250.0,0.7,0000FF;V498.1,549.1,250.0,0.7,FF0000;V551.4,563.0,250.0,0.7,FF0000;V565.3,771.8,250.0,0.7,FF0000;V83.2,139.0,272.0,0.7,0000FF;V141.3,152.9,272.0,0.7,0000FF;V155.2,361.7,272.0,0.7,0000FF;V498.1,549.1,272.0,0.7,FF0000;V551.4,563.0,272.0,0.7,FF0000;V565.3,771.8,272.0,0.7,FF0000;V391.9,403.5,275.5,0.7,0000FF;V802.0,813.6,275.5,0.7,FF0000;V83.2,139.0,324.0,0.7,0000FF;V141.3,152.9,324.0,0.7,0000FF;V155.2,361.7,324.0,0.7,0000FF;V498.1,549.1,324.0,0.7,FF0000;V551.4,563.0,324.0,0.7,FF0000;V565.3,771.8,324.0,0.7,FF0000;V391.9,403.5,326.5,0.7,0000FF;V802.0,813.6,326.5,0.7,FF0000;V141.3,152.9,384.0,0.7,0000FF;V155.2,361.7,384.0,0.7,0000FF;V551.4,563.0,384.0,0.7,FF0000;V565.3,771.8,384.0,0.7,FF0000;V141.3,152.9,433.0,0.7,0000FF;V155.2,361.7,433.0,0.7,0000FF;V391.9,403.5,433.0,0.7,0000FF;V551.4,563.0,433.0,0.7,FF0000;V565.3,771.8,433.0,0.7,FF0000;V802.0,813.6,433.0,0.7,FF0000;V96.8,111.4,490.5,0.7,0000FF;V125.9,139.0,490.5,0.7,0000FF;V141.3,152.9,490.5,0.7,0000FF;V155.2,361.7,490.5,0.7,0000FF;V391.9,403.5,490.5,0.7,0000FF;V510.6,523.9,490.5,0.7,FF0000;V537.2,549.1,490.5,0.7,FF0000;V551.4,563.0,490.5,0.7,FF0000;V565.3,771.8,490.5,0.7,FF0000;V802.0,813.6,490.5,0.7,FF0000;V96.8,111.4,513.0,0.7,0000FF;V125.9,139.0,513.0,0.7,0000FF;V510.6,523.9,513.0,0.7,FF0000;V537.2,549.1,513.0,0.7,FF0000;V48.2,80.9,538.0,0.7,0000FF;V464.9,495.8,538.0,0.7,FF0000;V48.2,405.8,583.0,2.3,0000FF;V464.9,815.9,583.0,2.3,FF0000";

    /// <summary>6번 양식의 선·상자.</summary>
    private const string Geo6 = "H17.0,578.4,177.0,0.1,000000;H17.0,578.4,193.5,0.1,000000;H17.0,578.4,210.5,0.1,000000;H17.0,578.4,227.0,0.1,000000;H17.0,578.4,244.0,0.1,000000;H17.0,578.4,261.0,0.1,000000;H17.0,578.4,277.5,0.1,000000;H17.0,578.4,294.5,0.1,000000;H17.0,578.4,311.5,0.1,000000;H17.0,578.4,328.0,0.1,000000;H17.0,578.4,345.0,0.1,000000;H17.0,578.4,361.5,0.1,000000;H17.0,578.4,378.5,0.1,000000;H17.0,578.4,395.5,0.1,000000;H17.0,578.4,412.0,0.1,000000;H17.0,578.4,429.0,0.1,000000;H17.0,578.4,445.5,0.1,000000;H17.0,578.4,462.5,0.1,000000;H17.0,578.4,479.5,0.1,000000;H17.0,578.4,496.0,0.1,000000;H17.0,578.4,513.0,0.1,000000;H17.0,578.4,529.5,0.1,000000;H17.0,578.4,546.5,0.1,000000;H17.0,578.4,563.5,0.1,000000;H17.0,578.4,580.0,0.1,000000;H17.0,578.4,597.0,0.1,000000;H17.0,578.4,613.5,0.1,000000;H17.0,578.4,630.5,0.1,000000;H17.0,578.4,647.5,0.1,000000;H17.0,578.4,664.0,0.1,000000;H17.0,578.4,681.0,0.1,000000;H17.0,578.4,697.5,0.1,000000;H17.0,578.4,714.5,0.1,000000;H17.0,578.4,731.5,0.1,000000;H17.0,580.7,42.5,2.3,0000FF;H17.0,207.5,59.0,0.7,0000FF;H17.0,580.7,76.0,2.3,0000FF;H32.6,251.7,93.0,0.7,0000FF;H273.8,578.4,93.0,0.7,0000FF;H32.6,251.7,109.5,0.7,0000FF;H273.8,578.4,109.5,0.7,0000FF;H32.6,251.7,126.5,0.7,0000FF;H273.8,578.4,126.5,0.7,0000FF;H17.0,580.7,143.0,2.3,0000FF;H17.0,580.7,160.0,2.3,0000FF;H17.1,578.3,177.0,0.1,0000FF;H17.1,578.3,193.5,0.1,0000FF;H17.1,578.3,210.5,0.1,0000FF;H17.1,578.3,227.0,0.1,0000FF;H17.1,578.3,244.0,0.1,0000FF;H17.1,578.3,261.0,0.1,0000FF;H17.1,578.3,277.5,0.1,0000FF;H17.1,578.3,294.5,0.1,0000FF;H17.1,578.3,311.5,0.1,0000FF;H17.1,578.3,328.0,0.1,0000FF;H17.1,578.3,345.0,0.1,0000FF;H17.1,578.3,361.5,0.1,0000FF;H17.1,578.3,378.5,0.1,0000FF;H17.1,578.3,395.5,0.1,0000FF;H17.1,578.3,412.0,0.1,0000FF;H17.1,578.3,429.0,0.1,0000FF;H17.1,578.3,445.5,0.1,0000FF;H17.1,578.3,462.5,0.1,0000FF;H17.1,578.3,479.5,0.1,0000FF;H17.1,578.3,496.0,0.1,0000FF;H17.1,578.3,513.0,0.1,0000FF;H17.1,578.3,529.5,0.1,0000FF;H17.1,578.3,546.5,0.1,0000FF;H17.1,578.3,563.5,0.1,0000FF;H17.1,578.3,580.0,0.1,0000FF;H17.1,578.3,597.0,0.1,0000FF;H17.1,578.3,613.5,0.1,0000FF;H17.1,578.3,630.5,0.1,0000FF;H17.1,578.3,647.5,0.1,0000FF;H17.1,578.3,664.0,0.1,0000FF;H17.1,578.3,681.0,0.1,0000FF;H17.1,578.3,697.5,0.1,0000FF;H17.1,578.3,714.5,0.1,0000FF;H17.1,578.3,731.5,0.1,0000FF;H17.0,580.7,748.0,2.3,0000FF;H17.0,580.7,765.0,2.3,0000FF;H17.0,578.4,781.5,0.7,0000FF;H17.0,580.7,798.5,2.3,0000FF;H17.0,580.7,815.5,2.3,0000FF;V41.3,816.5,16.0,2.3,0000FF;V77.2,142.1,32.5,0.7,0000FF;V144.4,158.9,32.5,0.7,0000FF;V161.2,747.0,32.5,0.7,0000FF;V799.7,814.2,52.0,0.7,0000FF;V77.2,142.1,71.0,0.7,0000FF;V126.7,142.1,162.5,0.7,0000FF;V799.7,814.2,162.5,0.7,0000FF;V93.1,109.9,183.0,0.7,0000FF;V126.7,142.1,183.0,0.7,0000FF;V144.4,158.9,183.0,0.7,0000FF;V161.2,747.0,183.0,0.7,0000FF;V43.6,74.9,207.0,0.7,0000FF;V93.1,109.9,207.0,0.7,0000FF;V799.7,814.2,207.0,0.7,0000FF;V144.4,158.9,229.0,0.7,0000FF;V161.2,747.0,229.0,0.7,0000FF;V77.2,142.1,251.5,0.7,0000FF;V144.4,158.9,251.5,0.7,0000FF;V161.2,747.0,251.5,0.7,0000FF;V77.2,142.1,273.5,0.7,0000FF;V144.4,158.9,273.5,0.7,0000FF;V161.2,747.0,273.5,0.7,0000FF;V799.7,814.2,276.5,0.7,0000FF;V77.2,142.1,317.5,0.7,0000FF;V144.4,158.9,317.5,0.7,0000FF;V161.2,747.0,317.5,0.7,0000FF;V749.3,763.8,317.5,0.7,0000FF;V799.7,814.2,320.0,0.7,0000FF;V144.4,158.9,376.5,0.7,0000FF;V161.2,747.0,376.5,0.7,0000FF;V749.3,763.8,376.5,0.7,0000FF;V144.4,158.9,428.5,0.7,0000FF;V161.2,747.0,428.5,0.7,0000FF;V749.3,763.8,428.5,0.7,0000FF;V799.7,814.2,428.5,0.7,0000FF;V93.1,109.9,486.0,0.7,0000FF;V126.7,142.1,486.0,0.7,0000FF;V144.4,158.9,486.0,0.7,0000FF;V161.2,747.0,486.0,0.7,0000FF;V749.3,763.8,486.0,0.7,0000FF;V799.7,814.2,486.0,0.7,0000FF;V93.1,109.9,509.5,0.7,0000FF;V126.7,142.1,509.5,0.7,0000FF;V43.6,74.9,518.0,0.7,0000FF;V43.6,816.5,579.5,2.3,0000FF";

    /// <summary>
    /// Make falls back to form 6 for any string other than "4" or "5", so this is the exact check
    /// that a form number is one of the three.
    /// </summary>
    public static bool Handles(string form) => form == "4" || form == "5" || form == "6";

    /// <summary>한 묶음의 세로 배치 — It~ItEnd = 품목 줄, Sub = 소계 줄 아래 변, B1 = 비고 줄 아래 변,
    /// Tot/Tot2/End = 합계 줄들의 경계.</summary>
    private sealed record Copy(float Top, float DateY, float Hdr, float P1, float P2, float P3,
        float Ih, float It, float ItEnd, float Sub, float B1, float Tot, float Tot2, float End,
        Color Color, string Subtitle = "", string Corner = "", string Sales = "매출합");

    // 열 종류
    private enum K { Name, Spec, Danwi, Qty, Box, Ea, Price, Amt, Vat, Hap, Note }
    /// <summary>
    /// One table column: its data kind, its left and right x edges in pt, and the header title
    /// drawn between Ih and It.
    /// </summary>
    private sealed class Col { public K Kind; public float X0, X1; public string Title; public Col(K k, float x0, float x1, string t) { Kind = k; X0 = x0; X1 = x1; Title = t; } }
    /// <summary>합계 줄의 라벨·값 칸</summary>
    private sealed class Tot
    {
        /// <summary>
        /// Label null means the Copy's Sales text is used at draw time. Row 1 spans Copy.Tot to
        /// Tot2, and Row 2 spans Tot2 to End.
        /// </summary>
        public string Label; public float LX0, LX1, VX0, VX1; public int Row;
        /// <summary>
        /// Picks the voucher figure printed in the value cell; this happens only on the voucher's
        /// last page.
        /// </summary>
        public Func<SaleStmtBatch.Voucher, decimal> Val;
        public Tot(string label, float lx0, float lx1, float vx0, float vx1, int row, Func<SaleStmtBatch.Voucher, decimal> val)
        { Label = label; LX0 = lx0; LX1 = lx1; VX0 = vx0; VX1 = vx1; Row = row; Val = val; }
    }
    /// <summary>한 양식 면 전체의 배치</summary>
    private sealed class Layout
    {
        public string Geo;           // F{x0},{y0},{x1},{y1},{rgb} · H{x0},{x1},{y},{t},{rgb} · V{y0},{y1},{x},{t},{rgb}
        /// <summary>
        /// Item rows per page per copy. This count drives both PagesOf and the row height stepH in
        /// DrawCopy.
        /// </summary>
        public int Lines;
        /// <summary>
        /// Left and right outer x edges of the table in pt; several cells run from these edges.
        /// </summary>
        public float L, R;
        /// <summary>
        /// Right x edges of the cells in the left block (labels, trade name, name label, phone,
        /// extra label); LMid is where the left block ends.
        /// </summary>
        public float NoX1, LLab1, LSangho1, LNameLab1, LTel1, LExLab1, LMid;
        /// <summary>
        /// The same edges for the right block; RVert1 is the right edge of its vertical title.
        /// </summary>
        public float RVert1, RLab1, RSangho1, RNameLab1, RTel1, RFaxLab1;
        /// <summary>
        /// DateX1 ends the date cell and starts the title band, and TitleX1 ends the title band and
        /// starts the corner and number cell. SubLab1 is the right edge of the subtotal label.
        /// </summary>
        public float DateX1, TitleX1, SubLab1;
        /// <summary>
        /// Only the form 6 layout sets this; it enables the subtotal label and the subtotal sums.
        /// </summary>
        public bool HasSub;
        /// <summary>
        /// Base font sizes in points; F may shrink them per cell.
        /// </summary>
        public float FsDate, FsParty, FsSmall, FsHdr, FsNo, FsTot, FsVert, FsData;
        public string LExLabel = "팩스"; // "배송"이면 차량명(없으면 Sanm)을 표시
        /// <summary>
        /// Printed left to right in this order for both the headers and each item row.
        /// </summary>
        public Col[] Cols;
        public Tot[] Tots;
        public Copy[] Copies;        // 한 면에 찍는 묶음들
    }
    /// <summary>양식 번호별 배치 — 4·5 가 아니면 6번 배치</summary>
    private static Layout Make(string form)
    {
        // Any string other than "4" or "5" falls through to the form 6 layout.
        switch (form)
        {
            // Form 4 has two copies, red first and blue second, and two rows of totals. For the
            // first copy, items run from 142 to 342 over 15 lines, so each row is 200/15 ≈ 13.33
            // pt high.
            case "4": return new Layout // Geo4
            {
                Geo = Geo4, Lines = 15,
                L = 20.5f, R = 586.5f,
                NoX1 = 35.5f,
                LLab1 = 76f, LSangho1 = 230f, LNameLab1 = 249.5f, LTel1 = 207.5f, LExLab1 = 230f,
                LMid = 316.5f,
                RVert1 = 330f, RLab1 = 374.5f, RSangho1 = 521.5f, RNameLab1 = 546f, RTel1 = 475.5f, RFaxLab1 = 497f,
                DateX1 = 249.5f, TitleX1 = 521.5f,
                LExLabel = "배송",
                FsDate = 9.6f, FsParty = 8.04f, FsSmall = 7.2f, FsHdr = 7.2f, FsNo = 7.2f, FsTot = 9.6f, FsVert = 8.04f, FsData = 8f,
                Cols =
                [
                    new Col(K.Name, 35.5f, 230f, "품명"), new Col(K.Spec, 230f, 296.5f, "규격"), new Col(K.Danwi, 296.5f, 316.5f, "단위"),
                    new Col(K.Qty, 316.5f, 350f, "수량"), new Col(K.Price, 350f, 409f, "단가"), new Col(K.Hap, 409f, 475.5f, "금    액"),
                    new Col(K.Note, 475.5f, 586.5f, "비고"),
                ],
                Tots =
                [
                    new Tot("전잔액", 20.5f, 76f, 76f, 230f, 1, v => v.JunAmt),
                    new Tot(null, 230f, 296.5f, 296.5f, 409f, 1, v => v.SlHap),
                    new Tot("입  금", 409f, 475.5f, 475.5f, 586.5f, 1, v => v.IbGum),
                    new Tot("할  인", 230f, 296.5f, 296.5f, 409f, 2, v => v.Halin),
                    new Tot("현잔고", 409f, 475.5f, 475.5f, 586.5f, 2, v => v.HunAmt),
                ],
                Copies =
                [
                    C(41.5f, 62f, 75.5f, 88.5f, 102f, 115f, 128.5f, 142f, 342f, 342f, 355f, 368.5f, 381.5f, 395f, Red, "(공급자 보관용)", "(공급자용)", "매출합"),
                    C(447.5f, 468f, 481.5f, 494.5f, 508f, 521f, 534.5f, 548f, 748f, 748f, 761f, 774.5f, 787.5f, 801f, Blue, "(공급받는자 보관용)", "(공급받는자용)", "매출액"),
                ],
            };
            // Form 5 has a blue copy above a red copy. Tot2 equals End in both copies, and all
            // four Tots use row 1, so there is a single totals row. Item rows are (363-154)/15 ≈
            // 13.93 pt high.
            case "5": return new Layout // Geo5
            {
                Geo = Geo5, Lines = 15,
                L = 16f, R = 583f,
                NoX1 = 32.5f,
                LLab1 = 71f, LSangho1 = 177f, LNameLab1 = 201f, LTel1 = 156f, LExLab1 = 177f,
                LMid = 250f,
                RVert1 = 272f, RLab1 = 324f, RSangho1 = 490.5f, RNameLab1 = 513f, RTel1 = 490.5f, RFaxLab1 = 513f,
                DateX1 = 201f, TitleX1 = 538f,
                FsDate = 11.16f, FsParty = 8.76f, FsSmall = 8.76f, FsHdr = 8.76f, FsNo = 9.6f, FsTot = 9.6f, FsVert = 8.76f, FsData = 8.5f,
                Cols =
                [
                    new Col(K.Name, 32.5f, 177f, "품명"), new Col(K.Spec, 177f, 228f, "규격"), new Col(K.Box, 228f, 250f, "박스"),
                    new Col(K.Ea, 250f, 272f, "낱개"), new Col(K.Price, 272f, 324f, "단가"), new Col(K.Amt, 324f, 384f, "공급가"),
                    new Col(K.Vat, 384f, 433f, "부가세"), new Col(K.Hap, 433f, 490.5f, "금액"), new Col(K.Note, 490.5f, 583f, "비고"),
                ],
                Tots =
                [
                    new Tot("전미수", 16f, 52f, 52f, 156f, 1, v => v.JunAmt),
                    new Tot(null, 156f, 201f, 201f, 272f, 1, v => v.SlHap),
                    new Tot("수금", 272f, 326.5f, 326.5f, 433f, 1, v => v.IbGum),
                    new Tot("현미수", 433f, 490.5f, 490.5f, 583f, 1, v => v.HunAmt),
                ],
                Copies =
                [
                    C(47f, 67.5f, 82f, 96.5f, 111f, 125.5f, 140f, 154f, 363f, 363f, 376.5f, 390.5f, 404.5f, 404.5f, Blue, "(공급받는자 보관용)", "", "판매합"),
                    C(464f, 483.5f, 497f, 510f, 523.5f, 537f, 550f, 564f, 773f, 773f, 787f, 801f, 814.5f, 814.5f, Red, "(공급자 보관용)", "", "판매합"),
                ],
            };
            // Form 6 has one copy with 35 item rows of (748-160)/35 = 16.8 pt each. Its subtotal
            // row sits between ItEnd 748 and Sub 765.
            default: return new Layout // Geo6
            {
                Geo = Geo6, Lines = 35,
                L = 16f, R = 579.5f,
                NoX1 = 32.5f,
                LLab1 = 71f, LSangho1 = 183f, LNameLab1 = 207f, LTel1 = 162.5f, LExLab1 = 183f,
                LMid = 251.5f,
                RVert1 = 273.5f, RLab1 = 317.5f, RSangho1 = 486f, RNameLab1 = 509.5f, RTel1 = 486f, RFaxLab1 = 509.5f,
                DateX1 = 207f, TitleX1 = 518f,
                HasSub = true, SubLab1 = 317.5f,
                FsDate = 9.6f, FsParty = 8.76f, FsSmall = 8.76f, FsHdr = 8.76f, FsNo = 8.76f, FsTot = 8.76f, FsVert = 8.76f, FsData = 8.5f,
                Cols =
                [
                    new Col(K.Name, 32.5f, 183f, "품명"), new Col(K.Spec, 183f, 229f, "규격"), new Col(K.Box, 229f, 251.5f, "박스"),
                    new Col(K.Ea, 251.5f, 273.5f, "낱개"), new Col(K.Price, 273.5f, 317.5f, "단가"), new Col(K.Amt, 317.5f, 376.5f, "공급가"),
                    new Col(K.Vat, 376.5f, 428.5f, "부가세"), new Col(K.Hap, 428.5f, 486f, "금액"), new Col(K.Note, 486f, 579.5f, "비고"),
                ],
                Tots =
                [
                    new Tot("전미수", 16f, 52f, 52f, 162.5f, 1, v => v.JunAmt),
                    new Tot(null, 162.5f, 207f, 207f, 276.5f, 1, v => v.SlHap),
                    new Tot("수금", 276.5f, 320f, 320f, 428.5f, 1, v => v.IbGum),
                    new Tot("현미수", 428.5f, 486f, 486f, 579.5f, 1, v => v.HunAmt),
                ],
                Copies =
                [
                    C(42.5f, 59f, 76f, 93f, 109.5f, 126.5f, 143f, 160f, 748f, 765f, 781.5f, 798.5f, 815.5f, 815.5f, Blue, "(공급받는자 보관용)", "", "판매합"),
                ],
            };
        }
    }

    /// <summary>
    /// Builds a Copy from positional values and sets the three optional text members through the
    /// initializer, so each call states all of them.
    /// </summary>
    private static Copy C(float top, float dateY, float hdr, float p1, float p2, float p3, float ih, float it, float itEnd, float sub, float b1, float tot, float tot2, float end, Color c, string subtitle, string corner, string sales) => new(top, dateY, hdr, p1, p2, p3, ih, it, itEnd, sub, b1, tot, tot2, end, c) { Subtitle = subtitle, Corner = corner, Sales = sales };
    private readonly Layout _lay;

    // (전표, 페이지 번호) 펼침
    private readonly List<KeyValuePair<SaleStmtBatch.Voucher, int>> _pages = [];

    /// <summary>
    /// form is passed to Make unchecked; use Handles first if the form may be something other than
    /// "4", "5" or "6".
    /// </summary>
    public StmtFormSheet(List<SaleStmtBatch.Voucher> vouchers, bool drawForm, int contentMode, StmtFormVelbelix.Company company, string form)
    {
        // A null list prints nothing; PrintPage then ends the job at once.
        _vs = vouchers ?? [];
        _draw = drawForm;
        _mode = contentMode;
        // With a null company, the right block's text comes from a default Company instance.
        _co = company ?? new StmtFormVelbelix.Company();
        _lay = Make(form);
    }

    /// <summary>A4 세로, 여백 0</summary>
    public void Attach(PrintDocument doc)
    {
        // Looks for the printer's own A4 entry so its exact name and size are used.
        PaperSize a4 = null;
        // Errors while reading the printer's paper sizes are swallowed, and the fallback below is
        // used.
        try { foreach (PaperSize ps in doc.PrinterSettings.PaperSizes) if (ps.Kind == PaperKind.A4) { a4 = ps; break; } }
        catch { /* ignore */ }
        // The fallback is 827 × 1169 hundredths of an inch, which is 8.27 × 11.69 in.
        doc.DefaultPageSettings.PaperSize = a4 ?? new PaperSize("A4", 827, 1169);
        doc.DefaultPageSettings.Landscape = false;
        doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
        // The page list is rebuilt at the start of every print run, so a preview followed by a
        // real print both start from page 0. Example: a 20-line voucher on form 4 gives PagesOf =
        // 2, so it adds (v,0) and (v,1).
        doc.BeginPrint += (_, _) =>
        {
            _pages.Clear();
            foreach (var v in _vs)
                for (int p = 0; p < PagesOf(v); p++) _pages.Add(new(v, p));
            _idx = 0;
        };
        doc.PrintPage += PrintPage;
    }

    /// <summary>전표 하나의 페이지 수 — 양식의 줄 수로 나눈다.</summary>
    private int PagesOf(SaleStmtBatch.Voucher v) => Math.Max(1, (v.Lines.Count + _lay.Lines - 1) / _lay.Lines);

    private void PrintPage(object sender, PrintPageEventArgs e)
    {
        // Covers an empty page list, for example when there are no vouchers.
        if (_idx >= _pages.Count) { e.HasMorePages = false; return; }
        // page is the slice index that DrawCopy uses to choose which item lines and which totals
        // to print.
        var (v, page) = _pages[_idx];
        var g = e.Graphics;

        // 인쇄 불가 영역 보정
        var gs = g.Save();
        try
        {
            // On a real printer with OriginAtMargins false, the Graphics origin sits at the
            // printable-area corner; shifting by the hard margins puts pt 0 at the physical paper
            // edge. Preview already starts at the paper corner, so it is skipped there.
            if (sender is PrintDocument doc && !doc.PrintController.IsPreview && !doc.OriginAtMargins)
                g.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            // The geometry is drawn before the text so the gray fills do not cover the letters.
            if (_draw) DrawGeo(g, _lay.Geo);
            // Every copy on the sheet gets the same voucher and the same page slice.
            foreach (var cp in _lay.Copies) DrawCopy(g, cp, v, page);
        }
        finally { g.Restore(gs); }
        _idx++;
        // Setting this is what makes the framework call PrintPage again for the next pair.
        e.HasMorePages = _idx < _pages.Count;
    }

    // ───────────────────── 선·상자(양식 개체) ─────────────────────
    /// <summary>pt → 1/100 inch</summary>
    private static float U(float pt) => pt * 100f / 72f;

    /// <summary>
    /// Parses the Geo mini-language and draws each item directly; nothing is cached, so the string
    /// is parsed again on every page.
    /// </summary>
    private static void DrawGeo(Graphics g, string geo)
    {
        // Items are separated by ';'. The first character picks the kind, and the rest is
        // comma-separated fields.
        foreach (var part in geo.Split(';'))
        {
            // Skips empty or one-character pieces, which have no fields.
            if (part.Length < 2) continue;
            var t = part.Substring(1).Split(',');
            // Invariant culture so '.' is the decimal point whatever the machine locale is.
            float F(int j) => float.Parse(t[j], CultureInfo.InvariantCulture);
            // The fifth field is an RRGGBB hex color, made readable by FromHtml with a leading
            // '#'.
            var c = ColorTranslator.FromHtml("#" + t[4]);
            if (part[0] == 'F')
            {
                using var f = new SolidBrush(c);
                // For F items the fields are two corners, so width is x1-x0 and height is y1-y0.
                g.FillRectangle(f, U(F(0)), U(F(1)), U(F(2) - F(0)), U(F(3) - F(1)));
            }
            else
            {
                // Example: a 0.1 pt hairline is widened to 0.35 pt, which is about 0.49 hundredths
                // of an inch after U.
                float w = Math.Max(F(3), 0.35f); // 가는 선도 최소 굵기로
                using var pen = new Pen(c, U(w));
                // A sixth field "d" makes the line dashed; the dash pattern is measured in
                // multiples of the pen width.
                if (t.Length > 5 && t[5] == "d") pen.DashPattern = [2f, 2f]; // 점선
                // H items are x0, x1 at height y. Every other kind, which is V in the tables, is
                // y0, y1 at x.
                if (part[0] == 'H') g.DrawLine(pen, U(F(0)), U(F(2)), U(F(1)), U(F(2)));
                else g.DrawLine(pen, U(F(2)), U(F(0)), U(F(2)), U(F(1)));
            }
        }
    }

    // ───────────────────── 텍스트 배치 ─────────────────────
    private void DrawCopy(Graphics g, Copy cp, SaleStmtBatch.Voucher v, int page)
    {
        // Draws one copy. First, if _draw is set, it draws the fixed labels at the copy's y
        // offsets and the layout's x edges. Then it draws the date, the number, both party blocks,
        // this page's item rows, the optional subtotal and notice, and, on the last page only, the
        // totals. Every text cell goes through F.
        var lay = _lay;
        var black = Color.Black;
        float hdr = cp.Hdr, p1 = cp.P1, p2 = cp.P2, p3 = cp.P3, ih = cp.Ih;
        int lines = lay.Lines;
        // Item rows split the band It..ItEnd evenly. Example: form 6 gives (748-160)/35 = 16.8 pt
        // per row.
        float stepH = (cp.ItEnd - cp.It) / lines;

        // 양식 라벨·제목
        if (_draw)
        {
            // ─── 거래일자 라벨
            F(g, "거래일자", lay.FsDate, true, black, lay.L, cp.Top, lay.DateX1, cp.DateY, SfC, 0f);

            // ─── 제목 "거 래 명 세 표" / 부제 / 모서리 문구
            float cy = cp.Hdr - cp.Top;
            // Title and subtitle are centered at 36% and 77% of the band from Top to Hdr. Example:
            // form 4's first copy has a band of 75.5-41.5 = 34, which gives c1 ≈ 53.74 and c2 ≈
            // 67.68.
            float c1 = cp.Top + cy * 0.36f, c2 = cp.Top + cy * 0.77f;
            F(g, "거 래 명 세 표", 15.96f, true, cp.Color, lay.DateX1, c1 - 8f, lay.TitleX1, c1 + 8f, SfC, 0f);
            F(g, cp.Subtitle, 11.16f, true, cp.Color, lay.DateX1, c2 - 6f, lay.TitleX1, c2 + 6f, SfC, 0f);
            // An empty Corner, as in forms 5 and 6, draws nothing because F returns on empty text.
            F(g, cp.Corner, 8.04f, true, black, lay.TitleX1, cp.Top, lay.R, cp.DateY, SfC, 0f);

            // ─── 공급받는자/공급자 세로 제목 + 라벨
            Vert(g, "공급받는자", lay.FsVert, lay.L, cp.Hdr, lay.NoX1, cp.Ih);
            // The recipient title sits in the strip from L to NoX1, and the supplier title sits
            // from LMid to RVert1, both spanning Hdr to Ih.
            Vert(g, "공급자", lay.FsVert, lay.LMid, cp.Hdr, lay.RVert1, cp.Ih);
            // Five y edges bound the four label rows, so label i goes between ys[i] and ys[i+1].
            float[] ys = [cp.Hdr, cp.P1, cp.P2, cp.P3, cp.Ih];
            string[] labs = ["등록번호", "상    호", "사업주소", "전    화"];
            for (int i = 0; i < 4; i++)
            {
                // The same four labels are drawn in each block, left then right.
                F(g, labs[i], lay.FsParty, true, black, lay.NoX1, ys[i], lay.LLab1, ys[i + 1], SfC, 0f);
                F(g, labs[i], lay.FsParty, true, black, lay.RVert1, ys[i], lay.RLab1, ys[i + 1], SfC, 0f);
            }
            // The small name, extra and fax labels sit inside rows 2 and 4, between the
            // neighbouring data cells.
            F(g, "성명", lay.FsSmall, true, black, lay.LSangho1, p1, lay.LNameLab1, p2, SfC, 0f);
            F(g, lay.LExLabel, lay.FsSmall, true, black, lay.LTel1, p3, lay.LExLab1, cp.Ih, SfC, 0f);
            F(g, "성명", lay.FsSmall, true, black, lay.RSangho1, p1, lay.RNameLab1, p2, SfC, 0f);
            F(g, "팩스", lay.FsSmall, true, black, lay.RTel1, p3, lay.RFaxLab1, cp.Ih, SfC, 0f);

            // ─── 열 제목
            F(g, "NO", lay.FsHdr, true, black, lay.L, cp.Ih, lay.NoX1, cp.It, SfC, 0f);
            // Column titles share the header band Ih..It with the "NO" cell.
            foreach (var c in lay.Cols)
                F(g, c.Title, lay.FsHdr, true, black, c.X0, cp.Ih, c.X1, cp.It, SfC, 0f);

            // ─── 줄 번호
            for (int i = 0; i < lines; i++)
                F(g, (i + 1).ToString(), lay.FsNo, false, black, lay.L, cp.It + stepH * i, lay.NoX1, cp.It + stepH * (i + 1), SfC, 0f);

            // ─── 소계
            if (lay.HasSub)
                F(g, "소계", lay.FsTot, true, black, lay.L, cp.ItEnd, lay.SubLab1, cp.Sub, SfC, 0f);

            // ─── 합계 줄 라벨
            foreach (var tt in lay.Tots)
            {
                // Row 1 of the totals goes from Tot to Tot2, and row 2 from Tot2 to End.
                float r0 = tt.Row == 1 ? cp.Tot : cp.Tot2, r1 = tt.Row == 1 ? cp.Tot2 : cp.End;
                // A Tot with a null label takes the copy's Sales text, which can differ between
                // copies, as in form 4.
                F(g, tt.Label ?? cp.Sales, lay.FsTot, true, black, tt.LX0, r0, tt.LX1, r1, SfC, 0f);
            }
        }

        // ─── 내용물(데이터) ────────────────────────────────────
        var ls = v.Lines.Skip(page * lay.Lines).Take(lay.Lines).ToList();
        // ls above is this page's slice. Example: page 1 of a form 4 voucher holds items 15 to 29.
        // Every data cell starts from FsData.
        float fData = lay.FsData;

        // 거래일자
        var d = (v.Ymd ?? "").Trim();
        // Only an 8-character Ymd is shown, split 4/2/2 into year, month and day; any other length
        // leaves the date cell blank.
        if (d.Length == 8)
        {
            F(g, d[..4] + "년 " + d.Substring(4, 2) + "월 " + d.Substring(6, 2) + "일", 9.6f, true, black, lay.L, cp.DateY, lay.DateX1, cp.Hdr, SfC, 0f);
        }
        // With more than one page, a suffix is added. Example: page index 1 of 2 prints "(2/2)"
        // after the number.
        int nP = PagesOf(v);
        string no = "No." + v.JunNo + (nP > 1 ? $"  ({page + 1}/{nP})" : "");
        // When there is corner text (form 4), the number takes the lower part, DateY to Hdr;
        // otherwise it fills the whole band from Top to Hdr.
        if (cp.Corner.Length > 0)
            F(g, no, 7f, false, black, lay.TitleX1, cp.DateY, lay.R, cp.Hdr, SfC, 0f);
        else
            F(g, no, 7.5f, false, black, lay.TitleX1, cp.Top, lay.R, cp.Hdr, SfC, 0f);

        // 양면 헤더
        var h = v.H;
        // Uses Tel when it is non-empty, otherwise Tel1.
        string tel = (h.Tel ?? "").Length > 0 ? h.Tel : h.Tel1;
        // Form 4 labels this cell "배송", so it shows CarNm, or Sanm when CarNm is empty. The other
        // forms show the fax number.
        string ex = lay.LExLabel == "배송" ? ((h.CarNm ?? "").Length > 0 ? h.CarNm : h.Sanm) : h.Fax;
        // The left block receives the voucher header's fields and the right block receives _co, in
        // the same cell order.
        F(g, h.TaxNo, fData, false, black, lay.LLab1, cp.Hdr, lay.LMid, cp.P1, SfL, PadL);
        F(g, h.Sangho, fData, true, black, lay.LLab1, cp.P1, lay.LSangho1, cp.P2, SfL, PadL);
        F(g, h.Name, fData, false, black, lay.LNameLab1, cp.P1, lay.LMid, cp.P2, SfL, PadL);
        F(g, h.Addr, fData, false, black, lay.LLab1, cp.P2, lay.LMid, cp.P3, SfL, PadL);
        F(g, tel, fData, false, black, lay.LLab1, cp.P3, lay.LTel1, cp.Ih, SfL, PadL);
        F(g, ex, fData, false, black, lay.LExLab1, cp.P3, lay.LMid, cp.Ih, SfL, PadL);
        // The right block's tax number and address cells run to R, the right edge of the whole
        // sheet.
        F(g, _co.TaxNo, fData, false, black, lay.RLab1, cp.Hdr, lay.R, cp.P1, SfL, PadL);
        F(g, _co.Sangho, fData, true, black, lay.RLab1, cp.P1, lay.RSangho1, cp.P2, SfL, PadL);
        F(g, _co.Name, fData, false, black, lay.RNameLab1, cp.P1, lay.R, cp.P2, SfL, PadL);
        F(g, _co.Addr, fData, false, black, lay.RLab1, cp.P2, lay.R, cp.P3, SfL, PadL);
        F(g, _co.Tel, fData, false, black, lay.RLab1, cp.P3, lay.RTel1, cp.Ih, SfL, PadL);
        F(g, _co.Fax, fData, false, black, lay.RFaxLab1, cp.P3, lay.R, cp.Ih, SfL, PadL);

        // Price, amount, VAT and total columns print only in mode 0.
        bool pr = _mode == 0;
        // 이 페이지 분량의 행 — 소계는 페이지 기준
        decimal t = 0, u = 0, w = 0;
        // t, u and w sum Amt, Vat and Hap over only the rows on this page; they feed the form 6
        // subtotal.
        for (int i = 0; i < ls.Count; i++)
        {
            var l = ls[i];
            // Row i occupies It + i·stepH to It + (i+1)·stepH, in the same slots as the line
            // numbers.
            float y0 = cp.It + stepH * i, y1 = y0 + stepH;
            // The trimmed Gubun decides below whether the note column shows anything.
            string gb = (l.Gubun ?? "").Trim();
            t += l.Amt; u += l.Vat; w += l.Hap;
            // Each column picks its value by Kind, so one loop serves all three layouts; kinds a
            // layout lacks are never reached.
            foreach (var c in lay.Cols)
            {
                switch (c.Kind)
                {
                    case K.Name: F(g, l.Jpnm, fData, false, black, c.X0, y0, c.X1, y1, SfL, PadL); break;
                    case K.Spec: F(g, l.Unit, fData, false, black, c.X0, y0, c.X1, y1, SfL, PadL); break;
                    // The unit is centered with a small 0.5 pt pad.
                    case K.Danwi: F(g, l.Danwi, fData, false, black, c.X0, y0, c.X1, y1, SfC, 0.5f); break;
                    // Quantities are right-aligned; Q leaves zero blank and keeps up to two
                    // decimals.
                    case K.Qty: F(g, Q(l.TotQty), fData, false, black, c.X0, y0, c.X1, y1, SfR, PadL); break;
                    // Box and loose-piece counts use the narrower PadR, so the numbers sit closer
                    // to the right rule.
                    case K.Box: F(g, Q(l.BoxQty), fData, false, black, c.X0, y0, c.X1, y1, SfR, PadR); break;
                    case K.Ea: F(g, Q(l.EaQty), fData, false, black, c.X0, y0, c.X1, y1, SfR, PadR); break;
                    // In modes other than 0 these four cells stay blank, but their header titles
                    // are still drawn.
                    case K.Price: if (pr) F(g, N(l.EaGa), fData, false, black, c.X0, y0, c.X1, y1, SfR, PadL); break;
                    case K.Amt: if (pr) F(g, N(l.Amt), fData, false, black, c.X0, y0, c.X1, y1, SfR, PadL); break;
                    case K.Vat: if (pr) F(g, N(l.Vat), fData, false, black, c.X0, y0, c.X1, y1, SfR, PadL); break;
                    case K.Hap: if (pr) F(g, N(l.Hap), fData, false, black, c.X0, y0, c.X1, y1, SfR, PadL); break;
                    case K.Note:
                        // The note cell shows Gubun only when it is non-empty and is neither "매출"
                        // nor "정상".
                        if (gb.Length > 0 && gb != "매출" && gb != "정상")
                            F(g, gb, fData, false, black, c.X0, y0, c.X1, y1, SfL, PadL);
                        break;
                }
            }
        }
        // The subtotal row is printed only for form 6 in mode 0, in the band from ItEnd to Sub.
        if (lay.HasSub && pr)
        {
            foreach (var c in lay.Cols)
            {
                // Only the supply amount, VAT and total columns get a subtotal; the other columns
                // are skipped by the test below.
                decimal val = c.Kind == K.Amt ? t : c.Kind == K.Vat ? u : c.Kind == K.Hap ? w : 0;
                if (c.Kind is K.Amt or K.Vat or K.Hap)
                    F(g, N(val), fData, true, black, c.X0, cp.ItEnd, c.X1, cp.Sub, SfR, PadL);
            }
        }

        // 비고
        F(g, h.Notice, fData, false, black, lay.L, cp.Sub, lay.R, cp.B1, SfL, PadLx);

        // 합계 값은 마지막 페이지에만
        if (page >= nP - 1)
            if (_mode != 2)
                foreach (var tt in lay.Tots)
                {
                    // The value cell uses the same row bands as the labels, with the value
                    // right-aligned in VX0..VX1.
                    float r0 = tt.Row == 1 ? cp.Tot : cp.Tot2, r1 = tt.Row == 1 ? cp.Tot2 : cp.End;
                    // A zero total prints blank because N returns an empty string.
                    F(g, N(tt.Val(v)), lay.FsTot, true, black, tt.VX0, r0, tt.VX1, r1, SfR, PadLx);
                }
    }

    // 숫자칸 0 은 빈칸
    private static string N(decimal v) => v == 0 ? "" : v.ToString("#,##0");
    /// <summary>
    /// Like N, but up to two decimals are kept. Example: 1234.5 gives "1,234.5", and 0 gives "".
    /// </summary>
    private static string Q(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // 칸 안 여백
    private const float PadL = 1.5f, PadR = 1f, PadLx = 3f;

    /// <summary>
    /// NoWrap and NoClip keep text on one line; text still too wide after F's shrinking runs past
    /// the cell edge instead of being cut.
    /// </summary>
    private static readonly StringFormat SfL = new() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None, FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip };
    /// <summary>
    /// Centered both ways; used for labels, titles and row numbers.
    /// </summary>
    private static readonly StringFormat SfC = new() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None, FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip };
    /// <summary>
    /// Right-aligned, vertically centered; used for the numeric cells.
    /// </summary>
    private static readonly StringFormat SfR = new() { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None, FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip };

    // 칸에 글자를 그린다 — 폭을 넘으면 글자 크기를 0.6pt 씩 줄인다(최대 5번).
    private static void F(Graphics g, string s, float size, bool bold, Color color, float x0, float y0, float x1, float y1, StringFormat sf, float pad = 1.5f)
    {
        // Null or empty text draws nothing, which is how optional cells like Corner and Subtitle
        // vanish.
        if (string.IsNullOrEmpty(s)) return;
        // The text box is inset by pad on the left and right, converted to 1/100 inch to match
        // MeasureString's width.
        var r = new RectangleF(U(x0 + pad), U(y0), U(x1 - x0 - pad * 2), U(y1 - y0));
        float sz = size;
        using var br = new SolidBrush(color);
        // At most six sizes are tried. Example at 8 pt: 8, 7.4, 6.8, 6.2, 5.6, then 5.0 is drawn
        // at k == 5 whether it fits or not.
        for (int k = 0; k < 6; k++)
        {
            // Font size is in points, so the layout's Fs values are used directly; the font is
            // re-created at each size.
            using var fnt = new Font("굴림", sz, bold ? FontStyle.Bold : FontStyle.Regular);
            // Text fits when its typographic width is at most the box width minus 1 pt. A size at
            // or below 5.5 pt is drawn without further shrinking.
            if (k == 5 || sz <= 5.5f || g.MeasureString(s, fnt, PointF.Empty, StringFormat.GenericTypographic).Width <= r.Width - U(1.0f))
            {
                g.DrawString(s, fnt, br, r, sf);
                return;
            }
            // The size drops by 0.6 pt before the next try.
            sz -= 0.6f;
        }
    }

    /// <summary>세로쓰기 — 한 글자씩 세로 가운데로 쌓는다.</summary>
    private static void Vert(Graphics g, string s, float size, float x0, float y0, float x1, float y1)
    {
        // The step is 1.22 × size, but smaller if needed so all characters fit the band. Example:
        // "공급자" at 8.04 pt in form 4's 75.5..128.5 band gives min(9.81, 17.67) = 9.81.
        float pitch = Math.Min(size * 1.22f, (y1 - y0) / Math.Max(1, s.Length));
        // Centers the stack vertically. Example: the midpoint is 102, so top = 102 − 9.81 × 1.5 ≈
        // 87.29.
        float top = (y0 + y1) / 2 - pitch * s.Length / 2;
        // Each character is drawn bold and centered in its own slot across the full strip width.
        for (int i = 0; i < s.Length; i++)
            F(g, s[i].ToString(), size, true, Color.Black, x0, top + pitch * i, x1, top + pitch * (i + 1), SfC, 0f);
    }
}
