/*
 * Modal page that shows the officer's name, phone and email from the UserValidatorViewModel stored
 * under "uservalidator". Taps start a phone call or the email client through platform services,
 * and Close pops the top modal page. Each handler logs an "Event" entry first; if anything throws,
 * it logs an "Error" entry and shows an alert.
 */
using SupervisionMobile.API;
using SupervisionMobile.IServices;
using SupervisionMobile.ViewModel;
using System;
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
    public partial class ContactOfficerPopup : ContentPage
    {
        /// <summary>
        /// Kept so the tap handlers dial and email the same values the labels show.
        /// </summary>
        UserValidatorViewModel userValidator;
        EventLogAPI eventLogApi = new EventLogAPI();

        public ContactOfficerPopup()
        {
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");

            // The cast throws if the key is missing or holds another type, so this page can only
            // be built after that object is stored.
            userValidator = (UserValidatorViewModel)Application.Current.Properties["uservalidator"];
            LblOfficerName.Text = userValidator.OfficerName;
            LblOfficerPhone.Text = userValidator.OfficerPhone;
            LblOfficerEmail.Text = userValidator.OfficerEmail;
        }

        protected async void PhoneTapped(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Contact Officer Page - Phone Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // DependencyService.Get gives null when no IDialer is registered for the platform;
                // the call then throws, and the catch below logs it and shows the alert.
                DependencyService.Get<IDialer>().Dial(userValidator.OfficerPhone);
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Contact Officer Page - Phone Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred, please try again", "OK");
            }
        }

        protected async void EmailTapped(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Contact Officer Page - Email Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // As with dialing, a missing IEmailClient ends in the catch branch rather than a
                // silent no-op.
                DependencyService.Get<IEmailClient>().LaunchEmailClient(userValidator.OfficerEmail);
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Contact Officer Page - Email Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred, please try again", "OK");
            }
        }

        protected async void CloseClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Contact Officer Page - Close Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // Pops the top modal page, so this page must have been opened with PushModalAsync
                // to close itself.
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Contact Officer Page - Close Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred, please try again", "OK");
            }
        }
    }
}
