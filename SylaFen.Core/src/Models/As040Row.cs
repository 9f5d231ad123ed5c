/*
 * Holds one row of twelve string properties with no logic, so every value starts null. It has the
 * same fields as As030Row with _040 suffixes, but no sangho or ver counterpart.
 */
namespace SylaFen.Core.Models
{
    public class As040Row
    {
        public string use_040 { get; set; }
        public string custcd_040 { get; set; }
        public string jijumnm { get; set; }
        public string catalog_040 { get; set; }
        public string database_040 { get; set; }
        public string source_040 { get; set; }
        public string driver_040 { get; set; }
        public string provider_040 { get; set; }
        public string pwd_040 { get; set; }
        public string security_040 { get; set; }
        public string server_040 { get; set; }
        public string uid_040 { get; set; }
    }
}
