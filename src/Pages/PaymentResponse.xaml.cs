/*
 * Shows the result of a card payment. The constructor builds either the success or the failure
 * layout from the payment response and card details, and records the outcome in the local event
 * log. It then blocks until the queued events are sent and cleared. The Home and Back handlers
 * each log their click, then push a modal page. Back rebuilds the card details page from the
 * "paymentduedetails" and "creditcardviewmodel" application properties, or falls back to the
 * Payment page when no due details are stored.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using SupervisionMobile.ViewModel;
using Xamarin.Forms;
using System.Threading.Tasks;
using SupervisionMobile.API;

namespace SupervisionMobile.Pages
{
    public partial class PaymentResponse : ContentPage
    {
        EventLogAPI eventLogApi = new EventLogAPI();
        public PaymentResponse(PaymentViewModel paymentResponse, string result, CreditCardViewModel creditCardViewModel)
        {
            try {
                InitializeComponent();
                LblTitle.TextColor = Color.FromHex("#102f66");
                // Only the exact string "success" takes this branch; any other value, including
                // null, shows the failure layout.
                if (result == "success")
                {
                    CommonMethod.AddEventToEventLog(new EventLogViewModel
                    {
                        EventDescription = "Payment Success",
                        EventName = "Payment Response Page",
                        TimeStamp = DateTime.Now,
                        UserId = Convert.ToInt32(Application.Current.Properties["userid"])
                    });
                    // Keeps just the last four characters of the card number for display, e.g.
                    // "4111111111111111" gives "1111".
                    var cardLastFourDigits = creditCardViewModel.CardNo.Substring(creditCardViewModel.CardNo.Length - 4);
                    LblSuccessMessage.Text = "Your credit card ending in " + cardLastFourDigits + " is charged in the amount of " + creditCardViewModel.Amount.ToString() + " . The transaction will be posted to your credit card statement as '" + Convert.ToString(Application.Current.Properties["dba"]) + "'";
                    // Appends to the label's existing text, so whatever prefix the layout gives
                    // the label stays in front of the id.
                    LblReferenceId.Text = LblReferenceId.Text + Convert.ToString(paymentResponse.PaymentID);
                    LblTxnId.Text = LblTxnId.Text + Convert.ToString(paymentResponse.TxnID);
                    ScrollViewPage.Content = SuccessGrid;
                }
                else
                {
                    // On failure, Ok is shown in place of Home.
                    BtnOk.IsVisible = true;
                    BtnHome.IsVisible = false;
                    CommonMethod.AddEventToEventLog(new EventLogViewModel
                    {
                        EventDescription = "Payment Failure",
                        EventName = "Payment Response Page",
                        TimeStamp = DateTime.Now,
                        UserId = Convert.ToInt32(Application.Current.Properties["userid"])
                    });
                    LblReferenceIdErr.Text = LblReferenceIdErr.Text + Convert.ToString(paymentResponse.PaymentID);
                    string errorMessage = "";
                    // Error text precedence: the descriptions in ErrorMessages, each followed by a
                    // space, when the list has entries; otherwise ErrorMsg when it is non-empty;
                    // otherwise an empty string. Two entries "A" and "B" give "A B ".
                    if (paymentResponse.ErrorMessages != null)
                    {
                        if (paymentResponse.ErrorMessages.Count > 0)
                        {
                            foreach (var data in paymentResponse.ErrorMessages)
                            {
                                errorMessage = errorMessage + data.Description + " ";
                            }
                        }
                        else if (!string.IsNullOrEmpty(paymentResponse.ErrorMsg))
                        {
                            errorMessage = paymentResponse.ErrorMsg;
                        }
                    }
                    else if (!string.IsNullOrEmpty(paymentResponse.ErrorMsg))
                    {
                        errorMessage = paymentResponse.ErrorMsg;
                    }
                    // The collected error text is put in front of the label's existing text rather
                    // than replacing it.
                    LblErrMsg.Text = errorMessage + " " + LblErrMsg.Text;
                    ScrollViewPage.Content = FailureGrid;
                }
                // The constructor does not return until the logged events have been sent and
                // cleared; a failure there surfaces from Wait and is handled by the catch below.
                Task.Run(() => SaveEvent()).Wait();
            }
            catch(Exception ex) {
                // The alert is not awaited and shows the full exception text.
                DisplayAlert("Error",ex.ToString(),"OK");
            }

        }
        /// <summary>
        /// Sends the accumulated event log and only then clears it. If the send throws,
        /// DestroyAllEvents is skipped and the events remain.
        /// </summary>
        private async Task SaveEvent()
        {
            EventLogAPI eventLogAPI = new EventLogAPI();
            await eventLogAPI.LogEventList();
            CommonMethod.DestroyAllEvents();
        }
        protected async void HomeClicked(object sender, EventArgs e)
        {
            // The click is recorded before navigating, so the event save completes first.
            var eventLogViewModel = CommonMethod.GetEventLogDetails("Payment Response Page - Home Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
            await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);
            await Navigation.PushModalAsync(new Home());
        }

        protected async void BackClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Payment Response Page - Back Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);
                var creditCardViewModel = new CreditCardViewModel();
                // Going back needs stored payment due details; the saved card model is optional
                // and an empty one is used when it is absent or null.
                if (Application.Current.Properties.ContainsKey("paymentduedetails"))
                {
                    if (Application.Current.Properties["paymentduedetails"] != null)
                    {
                        if (Application.Current.Properties.ContainsKey("creditcardviewmodel") && Application.Current.Properties["creditcardviewmodel"] != null)
                        {
                            creditCardViewModel = (CreditCardViewModel)Application.Current.Properties["creditcardviewmodel"];
                        }
                        await Navigation.PushModalAsync(new CreditCardDetails((PaymentDueViewModel)Application.Current.Properties["paymentduedetails"], creditCardViewModel));
                        return;
                    }
                }
                //no stored payment due details to go back to
                await Navigation.PushModalAsync(new Payment(null));
            }
            catch (Exception ex)
            {
                // A failure while going back is logged with the exception and the page stays where
                // it is.
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Payment Response Page - Back Clicked","Error" ,Convert.ToInt32(Application.Current.Properties["userid"]),ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);
            }
        }
    }
}
