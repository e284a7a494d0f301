/*
 * Collects a card payment for the amount held in a PaymentDueViewModel and hands it on to a
 * confirmation page. The constructor shows the amount, fee and total, fills the expiry pickers,
 * and pre-fills every field when a CreditCardViewModel is passed back in for editing. Text and
 * focus handlers update the card-brand image through GetCardType and check the expiry date as the
 * user types. On Submit, InitializeValidation clears the markers, ValidFields and
 * ValidateExpiryDate gate the form, and the trimmed inputs are copied into CreditCardViewModel.
 * Both buttons log their click to the server and through CommonMethod before navigating.
 */
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
    public partial class CreditCardDetails : ContentPage
    {
        /// <summary>
        /// Passed in by the caller and reused unchanged for the total, for Submit, and for the
        /// Payment page on Previous.
        /// </summary>
        private PaymentDueViewModel PaymentDueViewModel { get; set; }
        /// <summary>
        /// Either the caller's instance or a new one; Submit writes into this same object, so an
        /// instance passed in for editing is changed in place.
        /// </summary>
        private CreditCardViewModel CreditCardViewModel { get; set; }
        /// <summary>
        /// Read once in the constructor and used for the CommonMethod log entries, while the server
        /// log calls read App.Current.Properties again each time.
        /// </summary>
        private int UserId { get; set; }        

        /// <summary>
        /// One API client per page, used by both click handlers and their error paths.
        /// </summary>
        EventLogAPI eventLogApi = new EventLogAPI();
        public CreditCardDetails(PaymentDueViewModel paymentDue, CreditCardViewModel creditCard = null)
        {
            PaymentDueViewModel = paymentDue;
            CreditCardViewModel = (creditCard != null) ? creditCard : new CreditCardViewModel();
            // Requires a "userid" entry in App.Current.Properties; the dictionary indexer throws
            // if the key is absent, so the page cannot be built before it is set.
            UserId = Convert.ToInt32(App.Current.Properties["userid"]);
            // Must run before any Lbl, Txt or Picker member is touched, because
            // InitializeComponent creates those controls from the XAML.
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");

            LblAmount.Text = "$" + PaymentDueViewModel.AmountEntered.ToString();
            LblFees.Text = "$" + PaymentDueViewModel.ServiceCharge.ToString();
            // The total is the entered amount plus the service charge, e.g. 100 and 2.50 give
            // "$102.50"; Submit recomputes the same sum for CreditCardViewModel.Amount.
            decimal total = PaymentDueViewModel.AmountEntered + PaymentDueViewModel.ServiceCharge;
            LblTotalAmount.Text = "$" + total.ToString();

            var monthList = new System.Collections.Generic.List<string>
            {
                {"01"},
                {"02"},
                {"03"},
                {"04"},
                {"05"},
                {"06"},
                {"07"},
                {"08"},
                {"09"},
                {"10"},
                {"11"},
                {"12"}
            };

            // Month items are zero-padded and in order, so item index = month - 1; the pre-fill
            // below relies on this.
            foreach (var item in monthList)
            {
                PickerMonth.Items.Add(item);
            }

            // Items are the current two-digit year and the next nine, ten entries in all, and are
            // not zero-padded, e.g. a remainder of 7 gives "7" through "16".
            int currentYear = DateTime.Now.Year % 100;
            for (int i = currentYear; i <= currentYear + 9; i++)
            {
                PickerYear.Items.Add(i.ToString());
            }
            if (creditCard != null)
            {
                TxtCardNo.Text = creditCard.CardNo;
                TxtCardCode.Text = creditCard.CardCode;
                // Assumes ExpirationMonth parses as 1-12; "03" becomes index 2, which selects
                // "03".
                PickerMonth.SelectedIndex = Convert.ToInt32(creditCard.ExpirationMonth) - 1;
                // First throws if ExpirationYear is no longer among the ten listed years, e.g. a
                // saved year that has passed, and the exception escapes the constructor.
                PickerYear.SelectedIndex = PickerYear.Items.IndexOf(PickerYear.Items.First(f => f == creditCard.ExpirationYear));
                TxtFirstName.Text = creditCard.FName;
                TxtLastName.Text = creditCard.LName;
                TxtStreet.Text = creditCard.AddressDetails.Street;
                TxtCity.Text = creditCard.AddressDetails.City;
                TxtStateProvince.Text = creditCard.AddressDetails.StateProvince;
                TxtZip.Text = creditCard.AddressDetails.Zip;
                TxtEmail.Text = creditCard.AddressDetails.Email;
                TxtPhoneNo.Text = creditCard.AddressDetails.PhoneNo;
            }
        }

        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
                //Save event logs to server
                var eventLog = CommonMethod.GetEventLogDetails("Credit Card Details - Previous clicked", "Event", Convert.ToInt32(App.Current.Properties["userid"]), null);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLog);

                CommonMethod.AddEventToEventLog(new EventLogViewModel
                {
                    EventDescription = "Previous Clicked",
                    EventName = "Credit Card Details Page",
                    TimeStamp = DateTime.Now,
                    UserId = UserId
                });
                // Returns to the Payment page with the same payment data; the card fields entered
                // here are not passed back.
                await Navigation.PushModalAsync(new Payment(PaymentDueViewModel));
            }
            catch (Exception ex)
            {
                //Save event logs to server
                var eventLog = CommonMethod.GetEventLogDetails("Credit Card Details - Previous clicked", "Error", Convert.ToInt32(App.Current.Properties["userid"]), ex);
                // Failures are only logged as type "Error" with the exception; the user sees no
                // message and stays on this page.
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLog);
            }
        }

        protected async void SubmitClicked(object sender, EventArgs e)
        {
            try
            {
                //Save event logs to server
                var eventLog = CommonMethod.GetEventLogDetails("Credit Card Details - Submit clicked", "Event", Convert.ToInt32(App.Current.Properties["userid"]), null);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLog);

                CommonMethod.AddEventToEventLog(new EventLogViewModel
                {
                    EventDescription = "Submit Clicked",
                    EventName = "Credit Card Details Page",
                    TimeStamp = DateTime.Now,
                    UserId = UserId
                });
                // Clears all markers first so that only fields still failing after this click show
                // "*" or an expiry message.
                InitializeValidation();

                // && short-circuits, so the expiry check and its alert run only once every
                // required field is filled.
                if (ValidFields() && ValidateExpiryDate())
                {
                    CreditCardViewModel.CardCode = TxtCardCode.Text.Trim();
                    CreditCardViewModel.CardNo = TxtCardNo.Text.Trim();
                    CreditCardViewModel.ExpirationYear = PickerYear.Items[PickerYear.SelectedIndex];
                    CreditCardViewModel.ExpirationMonth = PickerMonth.Items[PickerMonth.SelectedIndex];

                    CreditCardViewModel.FName = TxtFirstName.Text.Trim();
                    CreditCardViewModel.LName = TxtLastName.Text.Trim();
                    CreditCardViewModel.Amount = PaymentDueViewModel.AmountEntered + PaymentDueViewModel.ServiceCharge;
                    var address = new ViewModel.Address();
                    address.City = TxtCity.Text.Trim();
                    // Country is always set to "US"; there is no field for it on this form.
                    address.Country = "US";
                    address.Email = TxtEmail.Text.Trim();
                    address.PhoneNo = TxtPhoneNo.Text.Trim();
                    address.StateProvince = TxtStateProvince.Text.Trim();
                    address.Street = TxtStreet.Text.Trim();
                    address.Zip = TxtZip.Text.Trim();
                    CreditCardViewModel.AddressDetails = address;

                    // Pushed modally with both view models so the next page has the amounts and
                    // the filled card data.
                    await Navigation.PushModalAsync(new PaymentConfirmation(PaymentDueViewModel, CreditCardViewModel));
                }
            }
            catch (Exception ex)
            {
                //Save event logs to server
                var eventLog = CommonMethod.GetEventLogDetails("Credit Card Details - Submit clicked", "Error", Convert.ToInt32(App.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLog);
            }
        }

        /// <summary>
        /// Runs on every edit, so it only truncates and, at exactly 16 characters, updates the
        /// brand image; 15-digit cards get their image in CardNo_Unfocused.
        /// </summary>
        protected void CardNo_TectChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(TxtCardNo.Text))
            {
                // Length counts any spaces inside the text, since only the ends are trimmed.
                int cardDigitsEntered = TxtCardNo.Text.Trim().Length;
                //CARD NUMBER 15 or 16 DIGITS**
                if (cardDigitsEntered > 16)
                {
                    // Keeps the first 16 characters of the untrimmed text and returns without
                    // updating the image.
                    TxtCardNo.Text = TxtCardNo.Text.Substring(0, 16);
                    return;
                }

                if (cardDigitsEntered == 16)
                {
                    // Diners and Invalid results match no branch, so the previously shown image
                    // stays in place.
                    Constants.CreditCardType cardType = GetCardType(TxtCardNo.Text);
                    if (cardType == Constants.CreditCardType.Visa)
                    {
                        ImgCardType.Source = "Visa.png";
                    }
                    else if (cardType == Constants.CreditCardType.MasterCard)
                    {
                        ImgCardType.Source = "MasterCard.png";
                    }
                    else if (cardType == Constants.CreditCardType.AmericanExpress)
                    {
                        ImgCardType.Source = "AmericanExpress.png";
                    }
                    else if (cardType == Constants.CreditCardType.Discover)
                    {
                        ImgCardType.Source = "Discover.png";
                    }
                    return;
                }
            }
        }

        protected void CardNo_Unfocused(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(TxtCardNo.Text))
            {

                int cardDigitsEntered = TxtCardNo.Text.Trim().Length;
                // Type is computed before the length checks so the 15-digit American Express case
                // below can reuse it.
                Constants.CreditCardType cardType = GetCardType(TxtCardNo.Text);
                if (cardDigitsEntered == 16)
                {
                    if (cardType == Constants.CreditCardType.Visa)
                    {
                        ImgCardType.Source = "Visa.png";
                    }
                    else if (cardType == Constants.CreditCardType.MasterCard)
                    {
                        ImgCardType.Source = "MasterCard.png";
                    }
                    else if (cardType == Constants.CreditCardType.AmericanExpress)
                    {
                        ImgCardType.Source = "AmericanExpress.png";
                    }
                    else if (cardType == Constants.CreditCardType.Discover)
                    {
                        ImgCardType.Source = "Discover.png";
                    }
                }

                // American Express is the only brand GetCardType reports for 15 digits, so this
                // covers the length the 16-digit branch skips.
                if (cardDigitsEntered == 15 && cardType == Constants.CreditCardType.AmericanExpress)
                {
                    ImgCardType.Source = "AmericanExpress.png";
                }
            }
        }

        private string SanitizeCardNumber(string cardNumber)
        {
            // Removes every run of whitespace, not only the ends, so "4111 1111" becomes
            // "41111111" before its length is counted.
            return Regex.Replace(cardNumber.Trim(), @"\s+", string.Empty);
        }

        /// <summary>
        /// Classifies by first digit and length alone; digits are not checked further, and any
        /// non-digit characters count toward the length.
        /// </summary>
        protected Constants.CreditCardType GetCardType(string cardNumber)
        {
            if (string.IsNullOrWhiteSpace(cardNumber))
            {
                return Constants.CreditCardType.Invalid;
            }

            cardNumber = SanitizeCardNumber(cardNumber);

            int numDigits = cardNumber.Length;

            // Example: '3' with 15 characters is American Express, with 14 Diners; '4' with 16 is
            // Visa; a '5' with 15 is Invalid.
            switch (cardNumber[0])
            {
                // card is a AMEX or Diners
                case '3':
                    if (numDigits != 14 && numDigits != 15)
                    {
                        return Constants.CreditCardType.Invalid;
                    }
                    return (numDigits == 14) ?
                      Constants.CreditCardType.Diners :
                      Constants.CreditCardType.AmericanExpress;

                // card is Visa
                case '4':
                    if (numDigits == 13 ||
                      numDigits == 16)
                    {
                        return Constants.CreditCardType.Visa;
                    }
                    break;

                // card is MasterCard
                case '5':
                    if (numDigits == 16)
                    {
                        return Constants.CreditCardType.MasterCard;
                    }
                    break;

                // card is Discover
                case '6':
                    if (numDigits == 16)
                    {
                        return Constants.CreditCardType.Discover;
                    }
                    break;
            }
            // Reached for first characters other than 3-6 and for the 4, 5 and 6 cases whose
            // length fails.
            return Constants.CreditCardType.Invalid;
        }

        /// <summary>
        /// Clears every marker that ValidFields or ValidateExpiryDate can set, including the shared
        /// expiry label.
        /// </summary>
        private void InitializeValidation()
        {
            LblCardNoReq.Text = "";
            LblFirstNameReq.Text = "";
            LblLast4DigitReq.Text = "";
            LblLastNameReq.Text = "";
            LblExpDate.Text = "";
            LblStreetReq.Text = "";
            LblCityReq.Text = "";
            LblStateProvinceReq.Text = "";
            LblZipReq.Text = "";
            LblEmailReq.Text = "";
            LblPhoneNoReq.Text = "";
        }

        private bool ValidFields()
        {
            // Every check runs rather than stopping at the first failure, so all empty fields are
            // marked; because each failure calls Focus, the last failing field in this order ends
            // up focused.
            bool fieldRequiredError = false;

            if (string.IsNullOrWhiteSpace(TxtCardNo.Text)) { TxtCardNo.Focus(); LblCardNoReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtFirstName.Text)) { TxtFirstName.Focus(); LblFirstNameReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtCardCode.Text)) { TxtCardCode.Focus(); LblLast4DigitReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtLastName.Text)) { TxtLastName.Focus(); LblLastNameReq.Text = "*"; fieldRequiredError = true; }
            if (PickerYear.SelectedIndex == -1)
            {
                LblExpDate.Text = "Please select expiration year";
                fieldRequiredError = true;
                PickerYear.Focus();
            }
            // Checked after the year, so when both pickers are empty the month message replaces
            // the year message in the shared label.
            if (PickerMonth.SelectedIndex == -1)
            {
                LblExpDate.Text = "Please select expiration month";
                fieldRequiredError = true;
                PickerMonth.Focus();
            }
            if (string.IsNullOrWhiteSpace(TxtStreet.Text)) { TxtStreet.Focus(); LblStreetReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtCity.Text)) { TxtCity.Focus(); LblCityReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtStateProvince.Text)) { TxtStateProvince.Focus(); LblStateProvinceReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtZip.Text)) { TxtZip.Focus(); LblZipReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtEmail.Text)) { TxtEmail.Focus(); LblEmailReq.Text = "*"; fieldRequiredError = true; }
            if (string.IsNullOrWhiteSpace(TxtPhoneNo.Text)) { TxtPhoneNo.Focus(); LblPhoneNoReq.Text = "*"; fieldRequiredError = true; }

            if (fieldRequiredError)
            {
                return false;
            }
            return true;
        }

        protected void PickerMonth_Unfocussed(object sender, EventArgs e)
        {
            // Moves the user from month straight to year, whose unfocus then runs the expiry
            // check.
            PickerYear.Focus();
        }

        protected void PickerYear_Unfocussed(object sender, EventArgs e)
        {
            // The result is ignored here; only the alert matters, and Submit checks the date
            // again.
            ValidateExpiryDate();
        }

        protected bool ValidateExpiryDate()
        {
            bool cardExpired = false;

            DateTime today = DateTime.Now;
            // The en-US short date is month/day/four-digit year, so after splitting on '/', part 0
            // is the unpadded month and part 2 the year.
            var culture = new System.Globalization.CultureInfo("en-US");
            string myDateString = today.ToString("d", culture);

            if (!string.IsNullOrEmpty(myDateString))
            {
                string[] getDateAndTimeValues = myDateString.Split('/');
                // Substring(2) keeps the last two digits of the year so it matches the two-digit
                // picker values.
                string currentYear = getDateAndTimeValues[2].Substring(2);
                string currentMonth = getDateAndTimeValues[0];

                // When either picker is unselected nothing is compared and the method returns
                // true; ValidFields reports the missing selection instead.
                if (PickerYear.SelectedIndex != -1 && PickerMonth.SelectedIndex != -1)
                {
                    string selectedYear = PickerYear.Items[PickerYear.SelectedIndex];
                    string selectedMonth = PickerMonth.Items[PickerMonth.SelectedIndex];

                    // Values are compared as integers, so the picker's "03" and the date's
                    // unpadded "3" compare equal.
                    if (Convert.ToInt32(selectedYear) < Convert.ToInt32(currentYear))
                    {
                        // The alert is not awaited, so the method returns false while the alert is
                        // still open.
                        DisplayAlert("Card Expired", "Your card has expired. Please verify and renter", "OK");
                        cardExpired = true;
                    }
                    else if (Convert.ToInt32(selectedYear) == Convert.ToInt32(currentYear) && Convert.ToInt32(selectedMonth) < Convert.ToInt32(currentMonth))
                    {
                        DisplayAlert("Card Expired", "Your card has expired. Please verify and renter", "OK");
                        cardExpired = true;
                    }
                }
            }

            if (!cardExpired)
            {
                return true;
            }
            return false;
        }
    }
}
