/*
 * Plain settable data holder for a user's profile: identity, company and its office address,
 * officer contact, case and court, home address and phone, and employer address. It has no logic,
 * so any property is null or zero until set.
 */
namespace SupervisionMobile.ViewModel
{
    public class UserViewModel
    {
        public int UserId { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// A nested object that stays null unless assigned, unlike the flat home and employer
        /// address fields.
        /// </summary>
        public CompanyOfficeViewModel CompanyOfficeAddress { get; set; }
        public string OfficerName { get; set; }
        public string OfficerPhoneNo { get; set; }
        public string CaseNumber { get; set; }
        public string Court { get; set; }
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
    }
}
