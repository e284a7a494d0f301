/*
 * Fee rule for a company's fee range, with nullable flat and percent amounts, a non-null FixedFee,
 * and FeeType kept as a plain int.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class FeeItem
    {
        public int FeeItemID { get; set; }
        public int CompanyID { get; set; }
        public int FeeRangeID { get; set; }
        public bool IsFlatFeeCharged { get; set; }
        public Nullable<decimal> FlatFee { get; set; }
        public Nullable<decimal> PercentFee { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<int> UpdatedBy { get; set; }
        public decimal FixedFee { get; set; }
        public int FeeType { get; set; }
    }
}
