// Stand-in for the app's REST back end: the seeded data it keeps and the shapes the app posts.
namespace Server
{
    public class Seed
    {
        public List<SeedCompany> Companies { get; set; } = new();
        public List<SeedUser> Users { get; set; } = new();
        public SeedApp App { get; set; } = new();
    }

    public class SeedApp
    {
        public int AppId { get; set; }
        public decimal AndroidVersion { get; set; }
        public decimal IosVersion { get; set; }
        public string AndroidAppstoreUrl { get; set; }
        public string IosAppstoreUrl { get; set; }
    }

    public class Office
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }

    public class SeedCompany
    {
        public int CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string DBA { get; set; }
        public string Website { get; set; }
        public string Phone { get; set; }
        public string TC { get; set; }
        public int CheckInLastDate { get; set; }
        public bool IsPaymentAllowed { get; set; }
        public bool IsCheckinAllowed { get; set; }
        public bool IsProduction { get; set; }
        public Office Office { get; set; } = new();
        public List<SeedFee> FeeItems { get; set; } = new();
    }

    public class SeedFee
    {
        public int FeeItemID { get; set; }
        public int FeeRangeID { get; set; }
        public decimal MinAmount { get; set; }
        public decimal MaxAmount { get; set; }
        public int FeeType { get; set; }
        public bool IsFlatFeeCharged { get; set; }
        public decimal? FlatFee { get; set; }
        public decimal? PercentFee { get; set; }
        public decimal FixedFee { get; set; }
    }

    public class SeedUser
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool Active { get; set; }
        public int CompanyId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string EmployerName { get; set; }
        public string EmployerAddress1 { get; set; }
        public string EmployerAddress2 { get; set; }
        public string EmployerCity { get; set; }
        public string EmployerState { get; set; }
        public string EmployerZip { get; set; }
        public string OfficerName { get; set; }
        public string OfficerPhone { get; set; }
        public string OfficerEmail { get; set; }
        public string CaseNumber { get; set; }
        public string Court { get; set; }
        public string AudioReadText { get; set; }
        public int PaymentDueID { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal MinimumAmount { get; set; }
        public decimal RunningBalance { get; set; }
        public decimal TotalFeesCharged { get; set; }
    }

    public class Charge
    {
        public int UserID { get; set; }
        public decimal Amount { get; set; }
        public decimal ServiceCharge { get; set; }
        public bool Succeeded { get; set; }
        public bool Applied { get; set; }
    }
}
