/*
 * Shows a home screen that greets the user and offers report-in, payment, contact-officer,
 * previous and logout actions. Its state lives in Application.Current.Properties. The constructor
 * removes the "questionsChecked" entry and reads "fname" for the greeting. Each tap handler reads
 * "userid" to log an event through eventLogApi and awaits that call before navigating. Report-in
 * and payment open only when their flags hold "1". Images are assigned when the page appears and
 * released when it disappears, so each showing loads them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
namespace SupervisionMobile.Pages
{
    public partial class Home : ContentPage
	{
        CheckInViewModel chekViewModel;
        AppointmentViewModel appointment;
        EventLogAPI eventLogApi = new EventLogAPI();

        public Home ()
		{
            try
            {
                InitializeComponent();

                #region code to remove question checked from application properties
                //in application properties we have added questionschecked value with object type now  in single method we can check mobile , any , email to perform teh validations 
                //now if we come across the home page whatever value we add in questionschecked properties we need to remove it befoew moving to checkin page 
                if (Application.Current.Properties.ContainsKey("questionsChecked"))
                {
                    Application.Current.Properties.Remove("questionsChecked");
                }
                #endregion

                #region code to set the welcome name with fname
                //we get the user id value from the application properties

                var userId = Convert.ToInt32(Application.Current.Properties["userid"]);
                if (Application.Current.Properties["fname"] != null)
                {
                    LblName.Text = "Welcome " + Application.Current.Properties["fname"].ToString();
                }
                #endregion

            }
            catch (Exception)
            {
                throw;
            }
        }

        private void LoadImages()
        {
            // These sources are assigned again every time the page appears, because OnDisappearing
            // clears them.
            this.ImgReportIn.Source = "ReportIn.png";
            this.ImgPayment.Source = "Payment.png";
            this.ImgOfficer.Source = "Officer.png";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadImages();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            

            // Clearing the sources means the hidden page no longer points at the images, and
            // LoadImages restores them on the next OnAppearing.
            this.ImgReportIn.Source = null;
            this.ImgPayment.Source = null;
            this.ImgOfficer.Source = null;

            GC.Collect();

        }

        protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
        {
         
            return base.OnSizeRequest(widthConstraint, heightConstraint);
        }

        //method to navigate to ContactOfficerPopup
        public async void ContactOfficerClicked(object sender, EventArgs args)
        {
            // The event is logged and awaited first, so the popup opens only after the log call
            // completes.
            var eventLogItem = CommonMethod.GetEventLogDetails("Home Page - ContactOfficer Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
            await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

            await Navigation.PushModalAsync(new ContactOfficerPopup());


        }

        public async void ReportInTapped(object sender, EventArgs args)
        {
            var eventLogItem = CommonMethod.GetEventLogDetails("Home Page - Report In Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
            await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

            // Convert.ToString turns either a string or a number into text, so a stored "1" or an
            // integer 1 both open ReportIn, while a value such as "0" shows the alert instead.
            if (Convert.ToString(Application.Current.Properties["ischeckinallowed"]) == "1")
            {
                await Navigation.PushModalAsync(new ReportIn());
            }
            else
            {
                await DisplayAlert("Feature disabled", "This feature is currently disabled, please contact your probation officer for more information.", "OK");
            }

        }

        public async void PreviousClicked(object sender, EventArgs e)
        {
            var eventLogItem = CommonMethod.GetEventLogDetails("Home Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
            await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

            // SavePropertiesAsync writes the flag to storage before navigating, rather than
            // leaving it only in the in-memory dictionary.
            Application.Current.Properties["tosAgreed"] = "1";
            await Application.Current.SavePropertiesAsync();

            await Navigation.PushModalAsync(new WelcomePage());
        }

        public async void LogoutClicked(object sender, EventArgs e)
        {
            // The log entry is built before the Clear below because it reads "userid", which Clear
            // removes along with every other property.
            var eventLogItem = CommonMethod.GetEventLogDetails("Home Page - Logout Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
            await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
            #region code to we will navigate you to Login Page
            //whenever user clicks on logout page remove all application properties
            Application.Current.Properties.Clear();
            //to navigate to login page
            await Navigation.PushModalAsync(new Login(true));
            #endregion

        }

        protected void DeleteNavigationHistory()
        {
            // ToList copies the stack first, since removing pages while enumerating the live
            // NavigationStack would change the collection being iterated.
            foreach (var page in Navigation.NavigationStack.ToList())
            {
                Navigation.RemovePage(page);
            }
        }

        public async void PaymentClicked(object sender, EventArgs e)
        {
            var eventLogItem = CommonMethod.GetEventLogDetails("Home Page - Payment Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
            await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

            // This follows the same rule as report-in: a stored "1" or 1 opens Payment, and any
            // other value shows the alert.
            if (Convert.ToString(Application.Current.Properties["ispaymentallowed"]) == "1")
            {
                await Navigation.PushModalAsync(new Payment(null));
            }
            else
            {
                await DisplayAlert("Feature disabled", "Payment service is not available at this time. Please contact your probation officer for more details", "OK");
            }
        }
    }
}
