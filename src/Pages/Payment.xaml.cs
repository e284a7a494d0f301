/*
 * Runs a payment-entry page. It shows the running balance and an optional minimum, checks the
 * typed amount on every change, and fetches fee rules from the server when the amount field loses
 * focus. From those rules it works out a service charge and a total, and it only lets Next open
 * the card-details page once that calculation has run and no error is set. The handlers share
 * state through PaymentDueViewModel, HasError and IsCalculated, so the expected order is typing,
 * then unfocusing, then Next.
 */
using Newtonsoft.Json;
using SupervisionMobile.API;
using SupervisionMobile.Services;
using SupervisionMobile.ViewModel;
using System;
using System.Net;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SupervisionMobile.Pages
{
    public partial class Payment : ContentPage
    {
        /// <summary>
        /// Set by the constructor, then filled by the amount handlers with AmountEntered, feeitem
        /// and ServiceCharge, and passed on unchanged to CreditCardDetails.
        /// </summary>
        PaymentDueViewModel PaymentDueViewModel { get; set; }
        /// <summary>
        /// Written only by TxtAmount_TextChanged (and NextClicked's empty check), and NextClicked
        /// navigates only while it is false.
        /// </summary>
        bool HasError { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Becomes true once TxtAmount_Unfocused has computed a service charge, and nothing here
        /// sets it back to false.
        /// </summary>
        bool IsCalculated { get; set; }
        EventLogAPI eventLogApi = new EventLogAPI();
        public Payment(PaymentDueViewModel paymentDue)
        {
            InitializeComponent();

            LblTitle.TextColor = Color.FromHex("#102f66");
            // Starts with the entry body shown and the alternate body hidden, and the branches
            // below may swap them.
            GridBody.IsVisible = true;
            GridBody1.IsVisible = false;

            // Overlays the loading indicator on the payment grid, but this layout becomes the page
            // content only on Android.
            var content = new RelativeLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            content.Children.Add(GridPayment, null, null,
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; }));
            // The x and y are half the parent's width and height, so the indicator's top-left
            // corner sits at the centre.
            content.Children.Add(ActivatorLoading,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2; }),
                Constraint.RelativeToParent((parent) => { return parent.Height / 2; }));

            UserId = Convert.ToInt32(Application.Current.Properties["userid"]);
            // A passed-in view model wins, and only a null argument falls back to the stored
            // "paymentduedetails", so the zero-total swap below never runs for a passed-in model.
            if (paymentDue != null)
            {
                PaymentDueViewModel = paymentDue;
            }
            else
            {
                PaymentDueViewModel = (PaymentDueViewModel)Application.Current.Properties["paymentduedetails"];
                if (PaymentDueViewModel != null)
                {
                    // A stored total that converts to 0, for example "0.00", replaces the entry
                    // body and footer with the alternate ones.
                    if (Convert.ToDecimal(PaymentDueViewModel.TotalAmount) == 0)
                    {
                        GridFooter.IsVisible = false;
                        GridBody.IsVisible = false;
                        GridFooter1.IsVisible = true;
                        GridBody1.IsVisible = true;
                    }
                }
                else
                {
                    // With no stored details either, the same alternate body and footer are shown.
                    GridFooter.IsVisible = false;
                    GridBody.IsVisible = false;
                    GridFooter1.IsVisible = true;
                    GridBody1.IsVisible = true;
                }
            }

            if (PaymentDueViewModel != null)
            {
                // The total label shows RunningBalance, which is also the upper limit checked in
                // TxtAmount_TextChanged.
                LblTotalAmount.Text = "$ " + PaymentDueViewModel.RunningBalance;
                // MinimumAmount is converted from its stored form, so "25" shows "$ 25", while "0"
                // hides both the label and its title.
                if (Convert.ToDecimal(PaymentDueViewModel.MinimumAmount) > 0)
                {
                    LblMinAmount.IsVisible = LblMinAmountTitle.IsVisible = true;
                    LblMinAmount.Text = "$ " + PaymentDueViewModel.MinimumAmount;
                }
                else
                {
                    LblMinAmount.IsVisible = LblMinAmountTitle.IsVisible = false;
                }
            }

            // On other platforms the content from the XAML stays in place.
            if (Device.OS == TargetPlatform.Android)
            {
                Content = content;
            }
        }

        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogDetails = CommonMethod.GetEventLogDetails(eventName: "Payment Details Entry Page - Previous Clicked", eventType: "Event",
                    userId: Convert.ToInt32(Application.Current.Properties["userid"]));
                // The server log is awaited before the local log and navigation, so the move to
                // Home waits for this call.
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogDetails);
                CommonMethod.AddEventToEventLog(new EventLogViewModel
                {
                    EventDescription = "Previous Clicked",
                    EventName = "Payment Page",
                    TimeStamp = DateTime.Now,
                    UserId = UserId
                });
                await Navigation.PushModalAsync(new Home());
            }
            catch (Exception ex)
            {
                var eventLogDetails = CommonMethod.GetEventLogDetails(eventName: "Payment Details Entry Page - Previous Clicked", eventType: "Error",
                    userId: Convert.ToInt32(Application.Current.Properties["userid"]), ex: ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogDetails);
            }
        }

        /// <summary>
        /// Navigates only when the field is non-empty, a fee calculation has been done and the last
        /// validation left no error. The server and local logs are written before the error check.
        /// </summary>
        protected async void NextClicked(object sender, EventArgs e)
        {
            try
            {
                LblErrMsg.Text = "";
                if (!string.IsNullOrEmpty(TxtAmount.Text))
                {
                    // If no total has been calculated yet, this only hides the keyboard and
                    // returns, so the user has to press Next again.
                    if (string.IsNullOrEmpty(LblTotalAmt.Text) || !IsCalculated)
                    {
                        KeyboardService keyboardService = new KeyboardService();
                        keyboardService.HideKeyboard();
                        return;
                    }
                    var eventLogDetails = CommonMethod.GetEventLogDetails(eventName: "Payment Details Entry Page - Next Clicked", eventType: "Event",
                        userId: Convert.ToInt32(Application.Current.Properties["userid"]));
                    await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogDetails);
                    CommonMethod.AddEventToEventLog(new EventLogViewModel
                    {
                        EventDescription = "Next Clicked",
                        EventName = "Payment Page",
                        TimeStamp = DateTime.Now,
                        UserId = UserId
                    });
                    if (string.IsNullOrEmpty(TxtAmount.Text))
                    {
                        LblErrMsg.Text = "Please enter the amount";
                        LblErrMsg.Focus();
                        HasError = true;
                    }

                    // HasError comes from the latest text change, so an amount of 20 against a
                    // minimum of 25 records the click but stays on this page.
                    if (!HasError)
                    {
                        // The same instance goes forward, carrying the entered amount, the fee
                        // item and the service charge.
                        await Navigation.PushModalAsync(new CreditCardDetails(PaymentDueViewModel));
                    }
                }
                else
                {
                    LblErrMsg.Text = "Please enter the amount";
                    return;
                }
            }
            catch (Exception ex)
            {
                var eventLogDetails = CommonMethod.GetEventLogDetails(eventName: "Payment Details Entry Page - Next Clicked", eventType: "Error",
                    userId: Convert.ToInt32(Application.Current.Properties["userid"]), ex: ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogDetails);
            }
        }

        /// <summary>
        /// Runs on every keystroke, and AmountEntered is updated only when the text parses.
        /// </summary>
        protected void TxtAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxtAmount.Text))
            {
                decimal amount;
                // Text such as "abc" sets the error and leaves AmountEntered at its previous
                // value.
                if (!decimal.TryParse(TxtAmount.Text, out amount))
                {
                    LblErrMsg.Text = "Please enter the amount";
                    HasError = true;
                    return;
                }
                PaymentDueViewModel.AmountEntered = amount;
                // Both bounds are inclusive, so with a minimum of 25 and a balance of 100, the
                // values 25 and 100 pass while 24.99 and 100.01 fail.
                if (amount < Convert.ToDecimal(PaymentDueViewModel.MinimumAmount))
                {
                    LblErrMsg.Text = "Enter amount greater than minimum due";
                    LblErrMsg.Focus();
                    HasError = true;
                    return;
                }
                else if (amount > PaymentDueViewModel.RunningBalance)
                {
                    LblErrMsg.Text = "Amount cannot be greater than total due";
                    LblErrMsg.Focus();
                    HasError = true;
                    return;
                }

                LblErrMsg.Text = "";
                HasError = false;
            }
            else
            {
                // Clearing the field clears both the message and the error flag.
                LblErrMsg.Text = "";
                HasError = false;
            }
        }

        /// <summary>
        /// Calculates the service charge from server fee rules. Only the amount and the user id are
        /// sent, and the spinners are shown first and hidden at the end.
        /// </summary>
        protected async void TxtAmount_Unfocused(object sender, EventArgs e)
        {
            try
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    ActivatorLoadingIos.IsVisible = true;
                    ActivatorLoadingIos.IsRunning = true;
                }

                ActivatorLoading.IsVisible = true;
                ActivatorLoading.IsRunning = true;
                decimal amount;
                // Text that does not parse skips the calculation entirely and leaves IsCalculated
                // unchanged. HasError is not consulted, so out-of-range amounts are still priced.
                if (decimal.TryParse(TxtAmount.Text, out amount))
                {
                    PaymentDueViewModel.AmountEntered = amount;
                    PaymentDueAPI paymentDueAPI = new PaymentDueAPI();
                    PaymentDueViewModel enterPaymentDue = new PaymentDueViewModel();
                    enterPaymentDue.AmountEntered = PaymentDueViewModel.AmountEntered;
                    enterPaymentDue.UserID = PaymentDueViewModel.UserID;
                    var getDue = await paymentDueAPI.GetPaymentDue(enterPaymentDue);

                    // The fee rules are taken from the server response each time the field loses
                    // focus, replacing the earlier ones.
                    PaymentDueViewModel.feeitem = getDue.feeitem;

                    //Add service charge
                    if (PaymentDueViewModel.feeitem.FeeType == Convert.ToInt32(Constants.FeeType.Percentage))
                    {
                        if (PaymentDueViewModel.feeitem.IsFlatFeeCharged == false)
                        {
                            decimal serviceCharge = Convert.ToDecimal(PaymentDueViewModel.feeitem.PercentFee);
                            PaymentDueViewModel.ServiceCharge = PaymentDueViewModel.AmountEntered * serviceCharge;
                        }
                        else
                        {
                            PaymentDueViewModel.ServiceCharge = PaymentDueViewModel.feeitem != null ? Convert.ToDecimal(PaymentDueViewModel.feeitem.FlatFee) : 0;
                        }

                    }
                    else
                    {
                        // Any fee type other than Percentage uses FixedFee as the whole charge.
                        PaymentDueViewModel.ServiceCharge = PaymentDueViewModel.feeitem.FixedFee;
                    }
                    IsCalculated = true;

                    LblServiceCharge.Text = $"$ {PaymentDueViewModel.ServiceCharge}";
                    decimal totalAmount = amount + PaymentDueViewModel.ServiceCharge;

                    // Uses the raw typed text rather than the parsed amount, so "100" with a 3.00
                    // charge shows "$100 + $3.00 = $103.00".
                    LblTotalAmt.Text = $"${TxtAmount.Text} + ${PaymentDueViewModel.ServiceCharge} = ${totalAmount}";
                    LblNote.IsVisible = true;
                }
            }
            catch (AggregateException ex)
            {
                // A WebException inside with ConnectFailure status shows the offline message, and
                // any other status shows the server message. An AggregateException wrapping
                // something else shows no alert.
                if (ex.InnerExceptions.Count > 0 && (ex.InnerException is WebException))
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
            catch (Exception)
            {
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }

            // Reached after success and after either catch, so the spinners are hidden in every
            // handled case.
            ActivatorLoading.IsVisible = false;
            ActivatorLoading.IsRunning = false;
            if (Device.OS == TargetPlatform.iOS)
            {
                ActivatorLoadingIos.IsVisible = false;
                ActivatorLoadingIos.IsRunning = false;
            }
        }
    }
}
