/*
 * Mutable holder with one public get/set property per field, filled in and read by other code. All
 * properties are strings except stop_000 and saupgb_000, which hold integers. It has no logic of
 * its own.
 */
using System.Text.Json;

namespace SylaFen
{
    public class Log000Row
    {
        public string uid_000 { get; set; }
        public string pw_000 { get; set; }
        public string database_000 { get; set; }
        public string provider_000 { get; set; }
        public string datasource_000 { get; set; }
        public string security_000 { get; set; }
        public string catalog_000 { get; set; }
        // 0/1 숫자로 받음
        public int stop_000 { get; set; }
        public string stop_memo_000 { get; set; }
        public string boncustcd_000 { get; set; }
        public string ibdangb_000 { get; set; }
        public string sldangb_000 { get; set; }
        public int saupgb_000 { get; set; }
    }
}
