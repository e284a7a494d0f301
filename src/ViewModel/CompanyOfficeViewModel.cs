/*
 * Plain data holder for an office postal address, used as UserViewModel.CompanyOfficeAddress.
 */
namespace SupervisionMobile.ViewModel
{
    public class CompanyOfficeViewModel
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }
}
