/*
 * One page of the numbered question sequence: it shows the officer name and phone and moves
 * forward or back through the list of remaining question numbers. Next removes 5 from the list,
 * then pushes the page CommonMethod.NextQuestionPage builds. Previous hands the list and 5 to
 * CommonMethod.PreviousQuestionPage. Both log an event first; on failure they log an error and
 * show an alert.
 */
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
    public partial class OfficerInfo : ContentPage
    {
        /// <summary>
        /// The same List object the caller passed in; Remove below changes it for every holder, as
        /// nothing copies it.
        /// </summary>
        List<int> questions;
        EventLogAPI eventLogApi = new EventLogAPI();

        public OfficerInfo(List<int> questionList)
        {
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");

            questions = questionList;

            var userValidator = (UserValidatorViewModel)Application.Current.Properties["uservalidator"];
            LblOfficerName.Text = userValidator.OfficerName;
            LblOfficerPhone.Text = userValidator.OfficerPhone;
        }

        protected async void NextClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Officer Info Page - Next Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // Remove drops only the first 5 and leaves a list without 5 unchanged, e.g. [5, 6]
                // becomes [6].
                questions.Remove(5);
                await Navigation.PushModalAsync(CommonMethod.NextQuestionPage(questions));
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Officer Info Page - Next Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }

        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Officer Info Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // The list still contains 5 here, since only NextClicked removes it.
                await Navigation.PushModalAsync(CommonMethod.PreviousQuestionPage(questions, 5));
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Officer Info Page - Previous Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }
    }
}
