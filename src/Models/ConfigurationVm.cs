/*
 * Carries the version check in both directions: App fills UserAppVersionNo, IsAndroid and
 * CompanyId, and reads Result and the store URLs from the reply.
 */
using System;

namespace SupervisionMobile.Models
{
    public class ConfigurationVm
    {
        public int AppId { get; set; }
        public decimal CurrentVersionNo { get; set; }
        public decimal PreviousVersionNo { get; set; }
        public string AndroidAppstoreUrl { get; set; }
        public string IosAppstoreUrl { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> UpdateDate { get; set; }
        /// <summary>
        /// Parsed from config.xml with the invariant culture.
        /// </summary>
        public decimal UserAppVersionNo { get; set; }
        public int CompanyId { get; set; }
        /// <summary>
        /// 3 = new version is available which is mandatory
        /// </summary>
        public int Result { get; set; }
        public bool IsAndroid { get; set; }
    }
}
