/*
 * Amount owed by one user, with nullable totals and balance, the amount the user enters, a service
 * charge, and the fee rule in feeitem.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class PaymentDueViewModel
    {
        public int PaymentDueID { get; set; }
        public int UserID { get; set; }
        public Nullable<decimal> TotalAmount { get; set; }
        public Nullable<decimal> MinimumAmount { get; set; }
        public Nullable<decimal> RunningBalance { get; set; }
        public Nullable<decimal> TotalFeesCharged { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string CitationNo { get; set; }

        /// <summary>
        /// Starts at 0 until the user enters an amount.
        /// </summary>
        public decimal AmountEntered { get; set; } = 0;

        public decimal ServiceCharge { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<int> UpdatedBy { get; set; }
        public int CompanyId { get; set; }

        //Fee Range
        public FeeItem feeitem { get; set; }
    }
}
