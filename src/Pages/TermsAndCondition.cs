/*
 * Shows the company terms for the signed-in user and records company settings for later pages. The
 * constructor reads the UserViewModel stored at login under "userdetails" and fetches the company
 * details synchronously by its CompanyId. On success it fills the terms label, saves several
 * company fields as properties and appends the environment name to the status label. Network
 * failures get an offline message for connect failures and a generic server message otherwise.
 * Next opens Home and Previous returns to WelcomePage, each after logging an event.
 */
using System;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;

namespace SupervisionMobile.Pages
{
    public partial class TermsAndCondition : ContentPage
    {
        public TermsAndCondition()
        {

            try
            {
                InitializeComponent();

                LblTitle.TextColor = Color.FromHex("#102f66");

                CompanyAPI companyApi = new CompanyAPI();

                // Reads the user stored by the login page, so this page relies on a completed
                // login.
                UserViewModel user = (UserViewModel)Application.Current.Properties["userdetails"];
                Company companyDetails = companyApi.GetCompanyDetails(Convert.ToInt32(user.CompanyId));
                // A null result leaves the labels as loaded and stores no company property.
                if (companyDetails != null)
                {
                    LblTC.Text = companyDetails.TC;
                    Application.Current.Properties["dba"] = companyDetails.DBA;
                    Application.Current.Properties["checkinlastdate"] = companyDetails.CheckInLastDate;
                    // Both permission flags are stored as the strings "1" or "0", not as booleans.
                    Application.Current.Properties["ispaymentallowed"] = companyDetails.IsPaymentAllowed ? "1" : "0";
                    Application.Current.Properties["ischeckinallowed"] = companyDetails.IsCheckinAllowed ? "1" : "0";
                    Application.Current.SavePropertiesAsync();

                    if (companyDetails.IsProduction)
                    {
                        // The environment name goes on a new line after whatever text the status
                        // label already has.
                        LblStatus.Text = LblStatus.Text + Environment.NewLine + "PRODUCTION";
                    }
                    else
                    {
                        LblStatus.Text = LblStatus.Text + Environment.NewLine + "SANDBOX";
                    }
                }
            }
            catch (AggregateException ae)
            {
                // The offline message appears only when the first inner exception is a
                // WebException with ConnectFailure; every other wrapped error gets the generic
                // message.
                if (ae.InnerExceptions.Count > 0 && ae.InnerException is WebException)
                {
                    if (((WebException)ae.InnerException).Status == WebExceptionStatus.ConnectFailure)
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
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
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
                DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }

        /// <summary>
        /// Tapping switches blue to white and any other colour to blue, so repeated taps alternate
        /// between the two.
        /// </summary>
        protected void OnStatusTapped(object sender, EventArgs e)
        {
            if (LblStatus.TextColor == Color.Blue)
            {
                LblStatus.TextColor = Color.White;
            }
            else
            {
                LblStatus.TextColor = Color.Blue;
            }
        }

		EventLogAPI eventLogApi = new EventLogAPI();
		protected async void NextClicked(object sender, EventArgs e)
        {

			// "userid" is the int the login page stored, converted back for the event record.
			EventLogViewModel eventDetails = CommonMethod.GetEventLogDetails("TOS Page - Next Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
			await eventLogApi.SaveEventToSolratorTicketingSystem(eventDetails);

			await Navigation.PushModalAsync(new Home());
        }

        protected async void PreviousClicked(object sender, EventArgs e)
        {
			EventLogViewModel eventDetails = CommonMethod.GetEventLogDetails("TOS Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
			await eventLogApi.SaveEventToSolratorTicketingSystem(eventDetails);

			await Navigation.PushModalAsync(new WelcomePage());
        }
    }
}
