/*
 * Shows a read-only summary of a pending card payment and submits it when the user confirms. The
 * constructor takes the payment-due and card view models from the previous step, loads the
 * signed-in user's case and officer details using the stored token, and fills the labels, masking
 * all but the last four card digits. Confirming logs the click and saves a copy of the card data
 * without the number or CVV to the application properties. ProcessPaymentDetails then uploads a
 * photo, sends the payment, and either opens a PaymentResponse modal marked "success" or "failure"
 * or shows an alert. Previous reopens the card-entry page with the same two view models.
 * Application.Current.Properties must already hold "token" and "userid" before the page is built.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SupervisionMobile.ViewModel;
using SupervisionMobile.Services;
using System.Text;
using SupervisionMobile.API;
using System.Net;

namespace SupervisionMobile.Pages
{
    public partial class PaymentConfirmation : ContentPage
    {
        /// <summary>
        /// Source of the amount entered and the service charge; after a successful payment it is
        /// replaced by the refreshed due returned from the server.
        /// </summary>
        private PaymentDueViewModel PaymentDueViewModel { get; set; }
        /// <summary>
        /// Holds the full card number and CVV from the previous page; the labels show only part of
        /// the number, while ProcessPaymentDetails sends it whole.
        /// </summary>
        private CreditCardViewModel CreditCardViewModel { get; set; }
        /// <summary>
        /// Filled by LoginAsync; if the lookup returns null, the case and officer labels keep their
        /// XAML text.
        /// </summary>
        private UserViewModel UserViewModel { get; set; }
        /// <summary>
        /// Read once from the "userid" property in the constructor and used for the lookup, the
        /// payment request and the local event log entries.
        /// </summary>
        private int UserId { get; set; }
        /// <summary>
        /// Fetches the user's details for UserId, using the "token" property as authorization. The
        /// catch only rethrows and keeps the original stack, so any failure reaches the caller.
        /// Because the constructor waits on this method through Task.Run, the failure arrives there
        /// wrapped in an AggregateException.
        /// </summary>
        private async Task LoginAsync()
        {
            try
            {
                LoginAPI login = new LoginAPI();
                // Convert.ToString turns a null value into an empty string, but a key that is not
                // present makes the indexer throw.
                string authorizationToken = Convert.ToString(Application.Current.Properties["token"]);
                this.UserViewModel = await login.GetUserListByUserId(UserId, authorizationToken);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Shared by both click handlers to send event and error records to the remote event log.
        /// </summary>
        EventLogAPI eventLogApi = new EventLogAPI();
        /// <summary>
        /// Builds the summary synchronously, so the page is not ready until the user lookup returns
        /// or fails. Every exception is caught here and turned into an alert. The page is still
        /// created, with whatever labels were set before the failure.
        /// </summary>
        public PaymentConfirmation(PaymentDueViewModel paymentDue, CreditCardViewModel creditCard)
        {
            try
            {
                InitializeComponent();
                // Wraps GridConfirmation and ActivatorLoading in a RelativeLayout so the spinner
                // sits over the grid, which the constraints below size to the parent.
                var mainLayout = new RelativeLayout();
                mainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                mainLayout.Children.Add(
                   GridConfirmation,
                   widthConstraint: Constraint.RelativeToParent((parent) => { return parent.Width; }),
                   heightConstraint: Constraint.RelativeToParent((parent) => { return parent.Height; }));
                // The spinner's origin is the parent's centre shifted 10 units left. For example,
                // a parent 360 wide and 640 high puts it at x 170, y 320.
                mainLayout.Children.Add(
                    ActivatorLoading,
                    Constraint.RelativeToParent((parent) => { return parent.Width / 2 - 10; }),
                    Constraint.RelativeToParent((parent) => { return parent.Height / 2; }));

                this.PaymentDueViewModel = paymentDue;
                this.CreditCardViewModel = creditCard;
                // Convert.ToInt32 gives 0 for a null value. Each handler reads the same key again
                // for remote logging.
                UserId = Convert.ToInt32(Application.Current.Properties["userid"]);
                // Task.Run plus Wait blocks until the lookup finishes. An exception from
                // LoginAsync surfaces as an AggregateException, which the first catch below
                // handles.
                Task.Run(() => LoginAsync()).Wait();

                LblTitle.TextColor = Color.FromHex("#102f66");

                // Amounts get a "$" prefix and default ToString formatting, with no currency
                // format.
                LblAmount.Text = "$" + PaymentDueViewModel.AmountEntered.ToString();
                LblFees.Text = "$" + PaymentDueViewModel.ServiceCharge.ToString();
                // The total shown matches the Amount later sent to the payment API. For example,
                // 50 entered plus a 2.5 charge gives 52.5 both here and in the request.
                var totalamount = PaymentDueViewModel.AmountEntered + PaymentDueViewModel.ServiceCharge;
                LblTotalAmount.Text = "$" + totalamount.ToString();

                LblCardFname.Text = CreditCardViewModel.FName;
                LblCardLName.Text = CreditCardViewModel.LName;
                // Keeps only the last four characters, so 4111111111111111 becomes
                // XXXX-XXXX-XXXX-1111. A card number shorter than four characters makes Substring
                // throw, and the general catch handles it.
                LblCardNo.Text = "XXXX-XXXX-XXXX-" + CreditCardViewModel.CardNo.Substring(CreditCardViewModel.CardNo.Length - 4);
                // This is for the label only; the payment request joins month and year without the
                // slash.
                LblExpirationDate.Text = CreditCardViewModel.ExpirationMonth + "/" + CreditCardViewModel.ExpirationYear;

                // Officer, court and case labels are filled only when the lookup returned a user.
                if (UserViewModel != null)
                {
                    LblCompany.Text = UserViewModel.CompanyName;
                    LblOfficerName.Text = UserViewModel.OfficerName;
                    LblPhoneNo.Text = UserViewModel.OfficerPhoneNo;
                    // Uses the company-office overload, which includes Address2 but no country.
                    LblCompanyAddress.Text = FormAddressString(UserViewModel.CompanyOfficeAddress);
                    LblCitationno.Text = UserViewModel.CaseNumber;
                    LblCourt.Text = UserViewModel.Court;
                    LblName.Text = UserViewModel.FullName;
                }

                // AddressDetails must be non-null here and in the next two lines; otherwise the
                // general catch shows the server-error alert.
                LblAddress.Text = FormAddressString(CreditCardViewModel.AddressDetails);
                LblEmail.Text = CreditCardViewModel.AddressDetails.Email;
                LblPhone.Text = CreditCardViewModel.AddressDetails.PhoneNo;

                // Only Android swaps in the overlay layout built above. Other platforms keep the
                // content defined in XAML.
                if (Device.OS == TargetPlatform.Android)
                {
                    this.Content = mainLayout;
                }

            }
            catch (AggregateException x)
            {
                // Only the first inner exception is examined. A connection failure gives the
                // offline alert, and any other WebException or exception type gives the server
                // alert. If there are no inner exceptions, no alert is shown. Constructors cannot
                // await, so each alert is started and not waited for.
                if (x.InnerExceptions.Count > 0)
                {
                    if (x.InnerException is WebException)
                    {
                        if (((WebException)x.InnerException).Status == WebExceptionStatus.ConnectFailure)
                        {
                            DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                        }
                        else
                        {
                            DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
                        }
                    }
                    else
                    {
                        DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // Makes the same offline-versus-server split as above, for a WebException raised
                // directly in the try block rather than through the Wait.
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                }
                else
                {
                    DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
                }
            }
            catch (Exception)
            {
                // Any other failure, such as a null card field, gets the generic server message.
                DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }
        /// <summary>
        /// Joins the non-empty billing address parts in the order street, city, state or province,
        /// country, zip, placing " , " before each part after the street. Empty parts are skipped,
        /// not left blank. For example, street "1 Main St", empty city, state "TX", empty country
        /// and zip "75001" give "1 Main St , TX , 75001". When the street is empty, the result
        /// starts with " , ". A null address throws NullReferenceException.
        /// </summary>
        protected string FormAddressString(ViewModel.Address address)
        {
            var addressString = new StringBuilder();

            if (!string.IsNullOrEmpty(address.Street))
            {
                addressString.Append(address.Street);
            }

            if (!string.IsNullOrEmpty(address.City))
            {
                addressString.Append(" , ");
                addressString.Append(address.City);
            }

            if (!string.IsNullOrEmpty(address.StateProvince))
            {
                addressString.Append(" , ");
                addressString.Append(address.StateProvince);
            }

            if (!string.IsNullOrEmpty(address.Country))
            {
                addressString.Append(" , ");
                addressString.Append(address.Country);
            }

            if (!string.IsNullOrEmpty(address.Zip))
            {
                addressString.Append(" , ");
                addressString.Append(address.Zip);
            }

            return addressString.ToString();
        }

        /// <summary>
        /// Applies the same joining rule to a company office: Address1, Address2, city, state and
        /// zip, with no country. For example, Address1 "10 Court Rd" and zip "12345" alone give "10
        /// Court Rd , 12345". All parts empty give an empty string.
        /// </summary>
        protected string FormAddressString(CompanyOfficeViewModel companyOffice)
        {
            var addressString = new StringBuilder();

            if (!string.IsNullOrEmpty(companyOffice.Address1))
            {
                addressString.Append(companyOffice.Address1);
            }

            if (!string.IsNullOrEmpty(companyOffice.Address2))
            {
                addressString.Append(" , ");
                addressString.Append(companyOffice.Address2);
            }

            if (!string.IsNullOrEmpty(companyOffice.City))
            {
                addressString.Append(" , ");
                addressString.Append(companyOffice.City);
            }

            if (!string.IsNullOrEmpty(companyOffice.State))
            {
                addressString.Append(" , ");
                addressString.Append(companyOffice.State);
            }

            if (!string.IsNullOrEmpty(companyOffice.Zip))
            {
                addressString.Append(" , ");
                addressString.Append(companyOffice.Zip);
            }

            return addressString.ToString();
        }
        /// <summary>
        /// Handles Confirm. The remote log entry and the card copy are saved before the payment is
        /// attempted, so they exist even when processing fails. ProcessPaymentDetails rethrows its
        /// errors, so the catches below also handle payment failures.
        /// </summary>
        protected async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            try
            {

                var eventLog = CommonMethod.GetEventLogDetails("Payment Confirmation Page - Confirm Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                // If this remote log call throws, the payment is never attempted and the error
                // goes to the catches below.
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLog);

                //kept for PaymentResponse's Back without the card number and security code
                Application.Current.Properties["creditcardviewmodel"] = new CreditCardViewModel { FName = CreditCardViewModel.FName, LName = CreditCardViewModel.LName, ExpirationMonth = CreditCardViewModel.ExpirationMonth, ExpirationYear = CreditCardViewModel.ExpirationYear, Amount = CreditCardViewModel.Amount, AddressDetails = CreditCardViewModel.AddressDetails };
                // SavePropertiesAsync persists the card copy beyond the in-memory properties
                // dictionary.
                await Application.Current.SavePropertiesAsync();

                // The local event entry uses the UserId field instead of reading the property
                // again.
                CommonMethod.AddEventToEventLog(new EventLogViewModel()
                {
                    EventDescription = "Confirm Clicked",
                    EventName = "Payment Confirmation Page",
                    TimeStamp = DateTime.Now,
                    UserId = UserId
                });
                await ProcessPaymentDetails();
            }
            catch (AggregateException ex)
            {
                // Unlike the constructor, an AggregateException whose first inner exception is not
                // a WebException shows no alert here and is not logged.
                if (ex.InnerExceptions.Count > 0)
                {
                    if (ex.InnerException is WebException)
                    {
                        if (((WebException)ex.InnerException).Status == WebExceptionStatus.ConnectFailure)
                        {
                            await DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                        }
                        else
                        {
                            await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // A connection failure gets the offline message and other statuses get the server
                // message; neither case is logged remotely.
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    await DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                }
                else
                {
                    await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
                }
            }
            catch (Exception ex)
            {
                // Only this catch sends an error record, with the exception attached, before
                // showing the alert.
                var errorEventLog = CommonMethod.GetEventLogDetails("Payment Confirmation Page - Confirm Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(errorEventLog);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }

        /// <summary>
        /// Handles Previous. It logs the click remotely and locally, then opens the card-entry page
        /// modally with the same payment and card view models, including the full card number. A
        /// failure is logged remotely, but no alert is shown.
        /// </summary>
        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLog = CommonMethod.GetEventLogDetails("Payment Confirmation Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLog);

                CommonMethod.AddEventToEventLog(new EventLogViewModel()
                {
                    EventDescription = "Previous Clicked",
                    EventName = "Payment Confirmation Page",
                    TimeStamp = DateTime.Now,
                    UserId = UserId
                });
                await this.Navigation.PushModalAsync(new CreditCardDetails(PaymentDueViewModel, CreditCardViewModel));
            }
            catch (Exception ex)
            {
                var errorEventLog = CommonMethod.GetEventLogDetails("Payment Confirmation Page - Previous Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(errorEventLog);
            }
        }
        /// <summary>
        /// Sends the payment and routes the result. Spinners are shown first and hidden at the end,
        /// or in the catch, which then rethrows to btnConfirm_Clicked. Each outcome either opens a
        /// PaymentResponse modal, or shows an alert for a null response or a non-positive
        /// PaymentID. The spinners are hidden only after that push or alert completes.
        /// </summary>
        protected async Task ProcessPaymentDetails()
        {
            try
            {
                // iOS shows two extra spinners in addition to the shared one.
                if (Device.OS == TargetPlatform.iOS)
                {
                    ActivatorLoadingIos.IsVisible = true;
                    ActivatorLoadingIos.IsRunning = true;

                    ActivatorLoadingIos1.IsVisible = true;
                    ActivatorLoadingIos1.IsRunning = true;
                }

                ActivatorLoading.IsVisible = true;
                ActivatorLoading.IsRunning = true;

                var photoPath = "";
                var hasError = false;

                CourtPay.API.ProcessPaymentAPI process = new CourtPay.API.ProcessPaymentAPI();

                // A separate Address holding the billing fields; it is sent both as AddressDetails
                // and as the flat fields below.
                ViewModel.Address BillingAddres = new ViewModel.Address()
                {
                    Street = CreditCardViewModel.AddressDetails.Street,
                    City = CreditCardViewModel.AddressDetails.City,
                    Country = CreditCardViewModel.AddressDetails.Country,
                    Email = CreditCardViewModel.AddressDetails.Email,
                    PhoneNo = CreditCardViewModel.AddressDetails.PhoneNo,
                    StateProvince = CreditCardViewModel.AddressDetails.StateProvince,
                    Zip = CreditCardViewModel.AddressDetails.Zip
                };
                // Amount is the total including the service charge, for example 50 + 2.5 = 52.5,
                // and ServiceCharge is also sent on its own. UserID and CreateBy are both the
                // signed-in user. CardExpiration joins month and year directly, so the strings
                // "07" and "26" give "0726".
                PaymentViewModel paymentViewModel = new PaymentViewModel()
                {
                    Amount = PaymentDueViewModel.AmountEntered + PaymentDueViewModel.ServiceCharge,
                    ServiceCharge = PaymentDueViewModel.ServiceCharge,
                    CreateBy = UserId,
                    CardNo = CreditCardViewModel.CardNo,
                    CVV = CreditCardViewModel.CardCode,
                    CardExpiration = CreditCardViewModel.ExpirationMonth + CreditCardViewModel.ExpirationYear,
                    CardFirstName = CreditCardViewModel.FName,
                    CardLastName = CreditCardViewModel.LName,
                    UserID = UserId,
                    PaymentMode = "Credit Card",
                    AddressDetails = BillingAddres,
                    Street = CreditCardViewModel.AddressDetails.Street,
                    City = CreditCardViewModel.AddressDetails.City,
                    Country = CreditCardViewModel.AddressDetails.Country,
                    Email = CreditCardViewModel.AddressDetails.Email,
                    PhoneNo = CreditCardViewModel.AddressDetails.PhoneNo,
                    StateProvince = CreditCardViewModel.AddressDetails.StateProvince,
                    Zip = CreditCardViewModel.AddressDetails.Zip
                };

                PhotoService photoService = new PhotoService();

                // Photo upload differs by platform. Android uploads with no image data only when
                // App.PhotoName is empty, and otherwise reuses the stored name. Every other
                // platform uploads App.ImageIos on each attempt and overwrites the name.
                if (Device.OS == TargetPlatform.Android)
                {
                    if (string.IsNullOrEmpty(App.PhotoName))
                    {
                        photoPath = await photoService.UploadPhoto(UserId, null);
                        App.PhotoName = photoPath;
                    }

                }
                else
                {
                    photoPath = await photoService.UploadPhoto(UserId, App.ImageIos);
                    App.PhotoName = photoPath;
                }

                // The request carries only a path built from the stored name, so "abc.jpg" gives
                // "/Images/abc.jpg".
                paymentViewModel.PhotoUrl = "/Images/" + App.PhotoName;
                paymentViewModel.IpAddress = App.IpAddress;

                // The result is checked in this order: null, PaymentID, CVV response, AVS
                // response, ErrorMsg, then ErrorMessages.
                var response = await process.MakePayment(paymentViewModel);

                if (response != null)
                {
                    if (response.PaymentID > 0)
                    {
                        // A CVV result of "N" is checked before an AVS "N", so when both fail only
                        // the CVV text is appended. The payment has an ID here but is still shown
                        // as a failure.
                        if (response.Cvv2Response == "N")
                        {
                            hasError = true;
                            response.ErrorMsg = response.ErrorMsg + Environment.NewLine + "CVV code or Expiry Date is invalid.";
                            CommonMethod.AddEventToEventLog(new EventLogViewModel()
                            {
                                EventDescription = "Payment API Called -(Error) - CVV code or Expiry Date is invalid.",
                                EventName = "Payment Confirmation Page",
                                TimeStamp = DateTime.Now,
                                UserId = UserId
                            });
                            await this.Navigation.PushModalAsync(new PaymentResponse(response, "failure", CreditCardViewModel));
                        }
                        else if (response.Avs == "N")
                        {
                            // An AVS result of "N" is reported as an invalid zip code.
                            hasError = true;
                            response.ErrorMsg = response.ErrorMsg + Environment.NewLine + "Zip Code is invalid.";
                            CommonMethod.AddEventToEventLog(new EventLogViewModel()
                            {
                                EventDescription = "Payment API Called -(Error) - Zip Code is invalid.",
                                EventName = "Payment Confirmation Page",
                                TimeStamp = DateTime.Now,
                                UserId = UserId
                            });
                            await this.Navigation.PushModalAsync(new PaymentResponse(response, "failure", CreditCardViewModel));
                        }
                        else if (string.IsNullOrEmpty(response.ErrorMsg))
                        {
                            // ErrorMsg starts empty here, and each description is appended after a
                            // newline, so the combined text begins with a newline: entries "A" and
                            // "B" give newline, A, newline, B. Each log entry carries the text
                            // built so far, so the second entry includes both.
                            if (response.ErrorMessages != null && response.ErrorMessages.Count > 0)
                            {
                                hasError = true;
                                foreach (PaymentViewModel.ErrorMessage errorMsg in response.ErrorMessages)
                                {
                                    response.ErrorMsg = response.ErrorMsg + Environment.NewLine + errorMsg.Description;
                                    CommonMethod.AddEventToEventLog(new EventLogViewModel()
                                    {
                                        EventDescription = "Payment API Called -(Error) - " + response.ErrorMsg,
                                        EventName = "Payment Confirmation Page",
                                        TimeStamp = DateTime.Now,
                                        UserId = UserId
                                    });
                                }
                                await this.Navigation.PushModalAsync(new PaymentResponse(response, "failure", CreditCardViewModel));
                            }

                            // The success path runs only when no error list was found. Its order
                            // is: mark the due as paid using the response, reload the due with
                            // AmountEntered 0, store and persist it under "paymentduedetails",
                            // log, then open the success page.
                            if (!hasError)
                            {
                                PaymentDueAPI api = new PaymentDueAPI();
                                await api.UpdatePaymentDue(response);

                                PaymentDueAPI paymentDueApi = new PaymentDueAPI();
                                var paymentDue = new PaymentDueViewModel();
                                paymentDue.UserID = UserId;
                                paymentDue.AmountEntered = 0;
                                // Replaces this page's PaymentDueViewModel with the due the server
                                // returns for the user.
                                this.PaymentDueViewModel = await paymentDueApi.GetPaymentDue(paymentDue);

                                Application.Current.Properties["paymentduedetails"] = this.PaymentDueViewModel;
                                await Application.Current.SavePropertiesAsync();

                                CommonMethod.AddEventToEventLog(new EventLogViewModel()
                                {
                                    EventDescription = "Payment API Called -(Success)- PaymentID > 0" ,
                                    EventName = "Payment Confirmation Page",
                                    TimeStamp = DateTime.Now,
                                    UserId = UserId
                                });
                                await this.Navigation.PushModalAsync(new PaymentResponse(response, "success", CreditCardViewModel));
                            }
                        }
                        else
                        {
                            // A non-empty ErrorMsg from the server, with no CVV or AVS failure,
                            // goes to the failure page unchanged.
                            CommonMethod.AddEventToEventLog(new EventLogViewModel()
                            {
                                EventDescription = "Payment API Called -(Error) - " + response.ErrorMsg,
                                EventName = "Payment Confirmation Page",
                                TimeStamp = DateTime.Now,
                                UserId = UserId
                            });
                            await this.Navigation.PushModalAsync(new PaymentResponse(response, "failure", CreditCardViewModel));
                        }
                    }
                    else
                    {
                        // A PaymentID of 0 or less opens no response page; only an alert is shown.
                        CommonMethod.AddEventToEventLog(new EventLogViewModel()
                        {
                            EventDescription = "Payment API Called -(Error)- PaymentID not greater than 0",
                            EventName = "Payment Confirmation Page",
                            TimeStamp = DateTime.Now,
                            UserId = UserId
                        });
                        await DisplayAlert("Error", "Something went wrong.Please contact your administrator", "OK");
                    }
                }
                else
                {
                    // A null response gets the same alert as a non-positive PaymentID.
                    CommonMethod.AddEventToEventLog(new EventLogViewModel()
                    {
                        EventDescription = "Payment API Called - Response null",
                        EventName = "Payment Confirmation Page",
                        TimeStamp = DateTime.Now,
                        UserId = UserId
                    });
                    await DisplayAlert("Error", "Something went wrong.Please contact your administrator", "OK");
                }
                // Reached after every outcome above, once the modal push or the alert has
                // completed.
                ActivatorLoading.IsVisible = false;
                ActivatorLoading.IsRunning = false;

                if (Device.OS == TargetPlatform.iOS)
                {
                    ActivatorLoadingIos.IsVisible = false;
                    ActivatorLoadingIos.IsRunning = false;

                    ActivatorLoadingIos1.IsVisible = false;
                    ActivatorLoadingIos1.IsRunning = false;
                }
            }
            catch (Exception)
            {
                // Hides the spinners before rethrowing, so they do not keep running when the error
                // reaches btnConfirm_Clicked.
                ActivatorLoading.IsVisible = false;
                ActivatorLoading.IsRunning = false;

                if (Device.OS == TargetPlatform.iOS)
                {
                    ActivatorLoadingIos.IsVisible = false;
                    ActivatorLoadingIos.IsRunning = false;

                    ActivatorLoadingIos1.IsVisible = false;
                    ActivatorLoadingIos1.IsRunning = false;
                }
                // A bare throw keeps the original exception and stack for the confirm handler's
                // catches.
                throw;
            }
        }
    }
}
