/*
 * Card details as entered: the expiry is split into year and month strings, and the billing
 * address is nested.
 */
namespace SupervisionMobile.ViewModel
{
    public class CreditCardViewModel
    {
        public string FName { get; set; }
        public string LName { get; set; }
        public string ExpirationYear { get; set; }
        public string ExpirationMonth { get; set; }
        public string CardNo { get; set; }
        public string CardCode { get; set; }
        public decimal Amount { get; set; }

        public Address AddressDetails { get; set; }
    }
}
