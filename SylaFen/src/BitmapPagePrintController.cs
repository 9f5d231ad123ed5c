using System.Drawing;
using System.Drawing.Printing;

namespace SylaFen
{
    /// <summary>
    /// 각 페이지를 비트맵에 그린 뒤 그 비트맵을 출력기로 보낸다 (Mono 전용).
    /// Mono's libgdiplus prints text as if the page unit were points while lines follow the page
    /// unit, so text lands 100/72 further right and down than its lines; a page drawn on a bitmap,
    /// as the preview draws it, keeps them together. Only for documents that draw in the default
    /// unit (1/100 inch): pages drawn in points print right, and lose their boxed text on a bitmap.
    /// </summary>
    public sealed class BitmapPagePrintController : StandardPrintController
    {
        private const float Dpi = 300;
        private Bitmap _bmp;
        private Graphics _bg, _printer;

        // True when every page of the document keeps the default unit: a run onto throwaway bitmaps,
        // as a preview (IsPreview), so the document's print-only steps do not run.
        public static bool DrawsInDefaultUnit(PrintDocument document)
        {
            var probe = new UnitProbe();
            PrintController prev = document.PrintController;
            try { document.PrintController = probe; document.Print(); }
            finally { document.PrintController = prev; }
            return probe.DefaultUnit;
        }

        private sealed class UnitProbe : PrintController
        {
            public bool DefaultUnit = true;
            private Bitmap _b;
            private Graphics _g;
            public override bool IsPreview => true;
            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                _b = new Bitmap(1, 1);
                return _g = Graphics.FromImage(_b);
            }
            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                DefaultUnit &= _g.PageUnit == GraphicsUnit.Display;
                _g.Dispose(); _b.Dispose();
            }
        }

        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            _printer = base.OnStartPage(document, e);
            _bmp = new Bitmap((int)(e.PageBounds.Width * Dpi / 100), (int)(e.PageBounds.Height * Dpi / 100));
            _bmp.SetResolution(Dpi, Dpi);
            _bg = Graphics.FromImage(_bmp);
            _bg.Clear(Color.White);
            _bg.ScaleTransform(Dpi / 100, Dpi / 100);   // the page's units stay 1/100 inch
            return _bg;
        }

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            _bg.Dispose();
            _printer.DrawImage(_bmp, 0, 0, e.PageBounds.Width, e.PageBounds.Height);
            _bmp.Dispose();
            base.OnEndPage(document, e);
        }
    }
}
