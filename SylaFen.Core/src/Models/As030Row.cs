/*
 * Holds one row of fourteen string properties with public getters and setters and no logic, so
 * every value starts null until a caller or mapper assigns it.
 */
namespace SylaFen.Core.Models
{
    public class As030Row
    {
        public string use_030 { get; set; }
        public string custcd_030 { get; set; }
        public string sangho_030 { get; set; }
        /// <summary>
        /// jijumnm carries no _030 suffix, matching the same-named property on As040Row.
        /// </summary>
        public string jijumnm { get; set; }
        public string catalog_030 { get; set; }
        public string database_030 { get; set; }
        public string source_030 { get; set; }
        public string driver_030 { get; set; }
        public string provider_030 { get; set; }
        public string pwd_030 { get; set; }
        public string security_030 { get; set; }
        public string server_030 { get; set; }
        public string uid_030 { get; set; }
        public string ver_030 { get; set; }
    }
}
