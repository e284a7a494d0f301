/*
 * Company settings, including flags that allow payments and check-ins and mark production use.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class Company
    {
        public int CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string Website { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// An int, not a date value, despite its name.
        /// </summary>
        public int CheckInLastDate { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public string TC { get; set; }
        public bool IsPaymentAllowed { get; set; }

        public string DBA { get; set; }

        public bool IsProduction { get; set; }

        public bool IsCheckinAllowed { get; set; }
    }
}
