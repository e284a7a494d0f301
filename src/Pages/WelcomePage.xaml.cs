/*
 * First page after login. It greets the user by the "fname" property; Next goes to Home when the
 * terms flag is set and to TermsAndCondition otherwise, and Previous pushes a new Login page. Both
 * handlers log an event entry before navigating; on failure they log an error entry and show an
 * alert.
 */
using SupervisionMobile.API;
using System;
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
    public partial class WelcomePage : ContentPage
    {
        EventLogAPI eventLogApi = new EventLogAPI();

        public WelcomePage()
        {
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");

            // The indexer throws if "fname" is missing; a null value converts to an empty string,
            // leaving just "Welcome ".
            LblName.Text = "Welcome " + Convert.ToString(Application.Current.Properties["fname"]);
        }

        protected async void NextClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Welcome Page - Next Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                //the terms are shown until they have been agreed to once
                if (Application.Current.Properties.ContainsKey("tosAgreed") && Convert.ToString(Application.Current.Properties["tosAgreed"]) == "1")
                {
                    // Because of Convert.ToString, a stored int 1 matches as well as the string
                    // "1"; a missing key or any other value goes to TermsAndCondition.
                    await Navigation.PushModalAsync(new Home());
                }
                else
                {
                    await Navigation.PushModalAsync(new TermsAndCondition());
                }
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Welcome Page - Next Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }

        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Welcome Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // A new Login page is pushed on top instead of popping back to an existing one.
                await Navigation.PushModalAsync(new Login(true));
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Welcome Page - Previous Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }
    }
}
