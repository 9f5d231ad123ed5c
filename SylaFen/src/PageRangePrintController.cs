/*
 * Wraps another PrintController so only pages from..to reach the printer. It counts pages in
 * OnStartPage and hands in-range pages to the inner controller. Out-of-range pages get a throwaway
 * Graphics on a 1×1 bitmap, so the document's drawing code still runs and the page count stays
 * right.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace SylaFen
{
    /// <summary>
    /// 지정한 페이지 범위(from~to)만 실제 출력기로 보낸다.
    /// 범위 밖 페이지는 실제 출력기에 그리지 않는다(더미 Graphics로 흘려보냄=출력 제외).
    /// </summary>
    public sealed class PageRangePrintController : PrintController
    {
        private readonly PrintController _inner;
        private readonly int _from, _to;
        private int _page;
        private Bitmap _dummyBmp;
        private Graphics _dummy;

        /// <summary>
        /// Clamping examples: (0, −3) becomes 1..1, and (3, 2) becomes 3..3.
        /// </summary>
        public PageRangePrintController(PrintController inner, int from, int to)
        {
            _inner = inner;
            _from = from < 1 ? 1 : from;
            _to = to < _from ? _from : to;
        }

        private bool InRange
        {
            get
            {
                return _page >= _from && _page <= _to;
            }
        }

        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            // The counter resets so the same controller can run another print job.
            _page = 0;
            _inner.OnStartPrint(document, e);
        }

        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            _page++;
            if (InRange)
                return _inner.OnStartPage(document, e);
            // A new dummy is made for each skipped page and released in OnEndPage.
            _dummyBmp = new Bitmap(1, 1);
            _dummy = Graphics.FromImage(_dummyBmp);
            return _dummy;
        }

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            if (InRange) { _inner.OnEndPage(document, e); return; }
            _dummy?.Dispose(); _dummyBmp?.Dispose(); _dummy = null; _dummyBmp = null;
        }

        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            _inner.OnEndPrint(document, e);
        }
    }
}
