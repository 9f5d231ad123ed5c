// STAND-IN: a small local replacement for the public road-address search API
// (https://business.juso.go.kr/addrlink/addrLinkApi.do) that frmSearchJuSo calls. It listens on
// 127.0.0.1 only and answers the same GET request (confmKey, currentPage, countPerPage, keyword,
// resultType=json) with the same JSON shape, from the small address file juso.txt
// ("zipNo|roadAddr|jibunAddr" per line). Point the program at it with SYLAFEN_JUSO_URL
// (or registry CONN\JUSO_API_URL) = http://127.0.0.1:<port>/addrlink/addrLinkApi.do.
// It is not the real service: matching is a plain "every word appears" test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace SylaFen.Stubs.Juso
{
    public sealed class JusoStubServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string[]> _rows;
        private Thread? _thread;

        public int Port { get; }
        public string ApiUrl => $"http://127.0.0.1:{Port}/addrlink/addrLinkApi.do";

        public JusoStubServer(int port, string addressFile)
        {
            Port = port;
            _rows = File.ReadAllLines(addressFile, Encoding.UTF8)
                .Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split('|'))
                .Where(a => a.Length >= 3)
                .ToList();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true, Name = "JusoStub" };
            _thread.Start();
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch { return; }
                try { Answer(ctx); }
                catch { try { ctx.Response.Abort(); } catch { } }
            }
        }

        /// <summary>
        /// confmKey is never read, so any key, or none, gets results. The real service checks the
        /// key and answers with an error code for one it does not accept.
        /// </summary>
        private void Answer(HttpListenerContext ctx)
        {
            var q = ctx.Request.QueryString;
            string keyword = (q["keyword"] ?? "").Trim();
            int page = int.TryParse(q["currentPage"], out var p) && p > 0 ? p : 1;
            int per = int.TryParse(q["countPerPage"], out var c) && c > 0 ? c : 10;
            string json = Search(keyword, page, per);
            byte[] body = Encoding.UTF8.GetBytes(json);
            ctx.Response.ContentType = "application/json; charset=UTF-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        /// <summary>The JSON answer the real API gives: results.common + results.juso[].</summary>
        public string Search(string keyword, int page, int per)
        {
            if (keyword.Length == 0)
                return Json(0, page, per, "E0005", "검색어가 입력되지 않았습니다.", new List<string[]>());
            string[] words = keyword.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var hits = _rows.Where(r => words.All(w => r[1].Contains(w) || r[2].Contains(w))).ToList();
            return Json(hits.Count, page, per, "0", "정상", hits.Skip((page - 1) * per).Take(per).ToList());
        }

        /// <summary>
        /// Each juso entry carries only zipNo, roadAddr and jibunAddr. The real service's entries
        /// hold many more fields, such as the split road-address parts and building codes.
        /// </summary>
        private static string Json(int total, int page, int per, string code, string msg, List<string[]> rows)
        {
            var sb = new StringBuilder();
            sb.Append("{\"results\":{\"common\":{");
            sb.Append($"\"totalCount\":\"{total}\",\"currentPage\":\"{page}\",\"countPerPage\":\"{per}\",");
            sb.Append($"\"errorCode\":\"{code}\",\"errorMessage\":\"{Esc(msg)}\"}},\"juso\":[");
            for (int i = 0; i < rows.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append($"{{\"zipNo\":\"{Esc(rows[i][0])}\",\"roadAddr\":\"{Esc(rows[i][1])}\",\"jibunAddr\":\"{Esc(rows[i][2])}\"}}");
            }
            sb.Append("]}}");
            return sb.ToString();
        }

        private static string Esc(string s) => (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }

        public static int Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out var pp) ? pp : 5380;
            string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "juso.txt");
            using var server = new JusoStubServer(port, file);
            server.Start();
            Console.WriteLine("juso stand-in: " + server.ApiUrl);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
