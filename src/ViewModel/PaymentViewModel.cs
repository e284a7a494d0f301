/*
 * Payment request and reply used by ProcessPaymentAPI.MakePayment. The card, amount and address
 * fields go out, and TxnID, ErrorMsg, ErrorMessages, Cvv2Response and Avs come back.
 */
using System.Collections.Generic;

namespace SupervisionMobile.ViewModel
{
    public class PaymentViewModel
    {
        /// <summary>
        /// Payment ID
        /// <summary>
        public int PaymentID { get; set; }
        public int UserID { get; set; }
        public decimal Amount { get; set; }
        public string PaymentMode { get; set; }
        public string CardNo { get; set; }
        public string CardExpiration { get; set; }
        public string CardFirstName { get; set; }
        public string CardLastName { get; set; }
        public int? CreateBy { get; set; }
        public string CVV { get; set; }

        /// <summary>
        /// Transaction ID
        /// <summary>
        public string TxnID { get; set; }
        public string ErrorMsg { get; set; }

        public string Cvv2Response { get; set; }
        public string Avs { get; set; }
        public List<ErrorMessage> ErrorMessages { get; set; }
        /// <summary>
        /// The address appears both nested here and as the flat fields below; these are separate
        /// properties, and nothing in this class keeps them in step.
        /// </summary>
        public Address AddressDetails { get; set; }

        public string Street { get; set; }
        public string City { get; set; }
        public string StateProvince { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string Email { get; set; }
        public string PhoneNo { get; set; }
        public string PhotoUrl { get; set; }

        public decimal ServiceCharge { get; set; }
        public string Source { get; set; }


        /// <summary>
        /// IPAddress
        /// <summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// One code and description pair in ErrorMessages.
        /// </summary>
        public sealed class ErrorMessage
        {
            public string Code { get; set; }
            public string Description { get; set; }
        }
    }
}
