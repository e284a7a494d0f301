/*
 * Plain address and contact holder, nested as AddressDetails in CreditCardViewModel and
 * PaymentViewModel.
 */
namespace SupervisionMobile.ViewModel
{
    public class Address
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string StateProvince { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string Email { get; set; }
        public string PhoneNo { get; set; }
    }
}
