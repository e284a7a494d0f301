/*
 * Drives the payment flow end to end. AtCardDetails goes from Home through the amount page to card
 * details, and SubmitCard fills every card and billing field with a card expiring in December of
 * the current year. The tests check fees, the total-due ceiling, card checks, the confirmation and
 * response pages, what the back end stores, and how failures are shown.
 */
using CourtPay.API;
using Phone;
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
using Xunit;

namespace SupervisionMobile.Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// (DateTime.Now.Year % 100) turns 2031 into "31"; paired with month 12 in SubmitCard, the
        /// expiry is the end of the current year, so it is never already past.
        /// </summary>
        static string Year => (DateTime.Now.Year % 100).ToString();

        static Handset AtCardDetails(string amount)
        {
            var phone = Harness.AtHome();
            phone.Do("tap ImgPayment");
            phone.Do("type TxtAmount " + amount);
            phone.Do("tap Proceed");
            return phone;
        }

        static string SubmitCard(Handset phone, string cardNo)
        {
            phone.Do("type TxtCardNo " + cardNo);
            phone.Do("type TxtCardCode 123");
            phone.Do("pick PickerMonth 12");
            phone.Do("pick PickerYear " + Year);
            foreach (var field in new[] { "TxtFirstName John", "TxtLastName Doe", "TxtStreet 42 Elm Street", "TxtCity Springfield",
                "TxtStateProvince IL", "TxtZip 62704", "TxtEmail john@example.com", "TxtPhoneNo 5550101234" })
            {
                phone.Do("type " + field);
            }
            return phone.Do("tap Submit");
        }

        [Fact]
        public void WholePaymentLowersTheBalance()
        {
            // Only this test's seed copy has the first user's UserId changed to 40000; other tests
            // start from the unchanged seed.json.
            using var backEnd = new Harness(seed => seed["Users"][0]["UserId"] = 40000);
            var phone = AtCardDetails("220");
            var screen = phone.Screen();
            Assert.StartsWith("== CreditCardDetails", screen);
            Assert.Contains("Label LblTotalAmount: $225.00", screen);

            screen = SubmitCard(phone, "4111111111111111");
            Assert.StartsWith("== PaymentConfirmation", screen);
            foreach (var text in new[] { "XXXX-XXXX-XXXX-1111", "Maria Lopez", "100 Main Street , Suite 200", "CR-2024-00123", "Sangamon County Circuit Court" })
            {
                Assert.Contains(text, screen);
            }

            // PhotoName is static and reset by each Harness; set here before Confirm, it comes
            // back in the stored payment as PhotoUrl /Images/Earlier-Photo.jpg.
            App.PhotoName = "Earlier-Photo.jpg";
            screen = phone.Do("tap Confirm");
            Assert.Contains("== PaymentResponse", screen);
            Assert.Contains("\"PhotoUrl\":\"/Images/Earlier-Photo.jpg\"", Harness.Printed);
            Assert.Contains("Your credit card ending in 1111 is charged in the amount of 225.00", screen);
            Assert.Contains("FIELD MONITOR PAYMENTS", screen);
            Assert.Contains("STORED Payment", Harness.Printed);
            Assert.Contains("Payment Confirmation Page", Harness.Printed);

            phone.Do("tap Home");
            // Returning to the amount page shows the total due lowered to $ 30.00 by the payment
            // just stored.
            Assert.Contains("Label LblTotalAmount: $ 30.00", phone.Do("tap ImgPayment"));
        }

        [Fact]
        public void EachFeeKindIsChargedAndTheTotalDueIsACeiling()
        {
            using var backEnd = new Harness();
            var phone = Harness.AtHome();
            phone.Do("tap ImgPayment");
            // 300 is over the total due, so the error appears while typing, and Proceed then stays
            // on the Payment page.
            Assert.Contains("Amount cannot be greater than total due", phone.Do("type TxtAmount 300"));
            Assert.StartsWith("== Payment", phone.Do("tap Proceed"));
            Assert.Contains("Label LblErrMsg: Please enter the amount", phone.Do("type TxtAmount ."));

            // The fee grows with the amount: 50 adds 1.50, 150 adds 2.50 and 220 adds 5.00, each
            // shown with its sum.
            Assert.Contains("$50 + $1.50 = $51.50", phone.Do("type TxtAmount 50"));
            Assert.Contains("$150 + $2.50 = $152.50", phone.Do("type TxtAmount 150"));
            Assert.Contains("$220 + $5.00 = $225.00", phone.Do("type TxtAmount 220"));
            Assert.StartsWith("== CreditCardDetails", phone.Do("tap Proceed"));
        }

        [Fact]
        public void CardTypeRequiredFieldsAndExpiryAreChecked()
        {
            using var backEnd = new Harness();
            var phone = AtCardDetails("50");
            var screen = phone.Do("tap Submit");
            Assert.Contains("Label LblCardNoReq: *", screen);
            Assert.Contains("Label LblExpDate: Please select expiration month", screen);

            // The card type image follows the number as it is typed: 5555… gives MasterCard, 3782…
            // American Express and 4111… Visa.
            Assert.Contains("Image ImgCardType: MasterCard.png", phone.Do("type TxtCardNo 5555555555554444"));
            Assert.Contains("Image ImgCardType: AmericanExpress.png", phone.Do("type TxtCardNo 378282246310005"));
            Assert.Contains("Image ImgCardType: Visa.png", phone.Do("type TxtCardNo 4111111111111111"));
            screen = phone.Do("tap Submit");
            Assert.Contains("Label LblCardNoReq:\n", screen);
            Assert.Contains("Label LblFirstNameReq: *", screen);

            // Skipped in January, as there is no earlier month in the current year; last month
            // with this year gives the expired alert.
            if (DateTime.Now.Month > 1)
            {
                phone.Do("pick PickerMonth " + (DateTime.Now.Month - 1).ToString("00"));
                Assert.Contains("ALERT Card Expired", phone.Do("pick PickerYear " + Year));
            }
        }

        [Fact]
        public void DeclinedCardShowsTheReasonAndGoesBackWithoutTheCard()
        {
            using var backEnd = new Harness();
            var phone = AtCardDetails("50");
            // This number differs from the Visa test number only in its last digit and is refused;
            // the reason is shown on the response page.
            SubmitCard(phone, "4111111111111112");
            var screen = phone.Do("tap Confirm");
            Assert.Contains("== PaymentResponse", screen);
            Assert.Contains("The credit card number is invalid.", screen);

            // Back keeps the billing entries but clears the card number and security code, leaving
            // only their placeholders.
            screen = phone.Do("tap Back");
            Assert.StartsWith("== CreditCardDetails", screen);
            Assert.Contains("Entry TxtFirstName: John", screen);
            Assert.Contains("Entry TxtCardNo: (placeholder", screen);
            Assert.Contains("Entry TxtCardCode: (placeholder", screen);
        }

        [Fact]
        public void FailuresAreNotTakenForSuccess()
        {
            using var backEnd = new Harness();
            var phone = AtCardDetails("50");
            // Called directly: MakePayment with null yields a null result, and UpdatePaymentDue
            // for PaymentID 99 faults, so Wait throws.
            Assert.Null(new ProcessPaymentAPI().MakePayment(null).Result);
            Assert.ThrowsAny<Exception>(() => new PaymentDueAPI().UpdatePaymentDue(new PaymentViewModel { PaymentID = 99 }).Wait());

            // With the back end stopped, Submit shows the server error alert.
            backEnd.Dispose();
            Assert.Contains("ALERT Error ! | An error occurred on the server", SubmitCard(phone, "4111111111111111"));
        }
    }
}
