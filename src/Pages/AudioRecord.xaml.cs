/*
 * Final page of the check-in: the user reads the text from the stored UserValidatorViewModel aloud
 * and records it through the platform ISoundProvider. StopClicked keeps the returned recording
 * name in recordingName, and SubmitClicked will not go on without it. SubmitClicked then uploads a
 * photo if App.PhotoName is still empty, fills the CheckInViewModel stored under "checkin" and
 * saves it. Every handler sends an "Event" log entry before acting; if anything in its try block
 * throws, it sends an "Error" entry and shows an alert.
 */
using SupervisionMobile.API;
using SupervisionMobile.IServices;
using SupervisionMobile.Services;
using SupervisionMobile.ViewModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
    public partial class AudioRecord : ContentPage
    {
        /// <summary>
        /// Question numbers handed in by the previous page; this page only passes the list on when
        /// going back.
        /// </summary>
        List<int> questions;
        /// <summary>
        /// Null until StopClicked succeeds; a later recording replaces it.
        /// </summary>
        string recordingName;
        /// <summary>
        /// Read once in the constructor and sent with the recording and the check-in; the log calls
        /// read "userid" again each time.
        /// </summary>
        int UserId { get; set; }
        EventLogAPI eventLogApi = new EventLogAPI();

        public AudioRecord(List<int> questionList)
        {
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");

            questions = questionList;
            // A missing "userid" key makes the indexer throw, so the page can only be built once
            // it is stored; a null value converts to 0.
            UserId = Convert.ToInt32(Application.Current.Properties["userid"]);

            var userValidator = (UserValidatorViewModel)Application.Current.Properties["uservalidator"];
            LblTextToRead.Text = userValidator.AudioReadText;
        }

        protected async void StartClicked(object sender, EventArgs e)
        {
            try
            {
                // Logging comes first, so if sending the event fails the recorder is never
                // started, and the catch logs an error and shows an alert instead.
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Start Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                DependencyService.Get<ISoundProvider>().StartAudioRecording();
                LblStatus.Text = "Recording...";
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Start Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred, please try again", "OK");
            }
        }

        protected async void StopClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Stop Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                //the recording is stored on the server, which answers with its name
                recordingName = await DependencyService.Get<ISoundProvider>().StopAudioRecording(UserId);
                // Only reached when StopAudioRecording returned without throwing; on failure any
                // earlier recordingName is kept.
                LblStatus.Text = "Recording saved";
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Stop Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }

        protected async void SubmitClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Submit Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // Nothing is uploaded or saved until StopClicked has stored a name.
                if (string.IsNullOrEmpty(recordingName))
                {
                    LblStatus.Text = "Please record your voice before submitting";
                    return;
                }

                if (string.IsNullOrEmpty(App.PhotoName))
                {
                    // Android passes null for the image bytes and other platforms pass
                    // App.ImageIos; the name is kept in App.PhotoName, so a retry after a failed
                    // save skips the upload.
                    App.PhotoName = await new PhotoService().UploadPhoto(UserId, Device.OS == TargetPlatform.Android ? null : App.ImageIos);
                }

                // The stored object is changed in place; the cast throws if "checkin" is missing
                // or holds another type.
                var checkIn = (CheckInViewModel)Application.Current.Properties["checkin"];
                checkIn.CheckInAudioRecordingPath = recordingName;
                checkIn.CheckInPictureName = App.PhotoName;
                // Local time formatted with the device's current culture, so the text differs
                // between locales.
                checkIn.CheckInDate = DateTime.Now.ToString();
                checkIn.IsAndroid = Device.OS == TargetPlatform.Android;
                checkIn.UserId = UserId;
                // If saving throws, the user stays here with recordingName and App.PhotoName still
                // set and can tap Submit again.
                await new CheckInAPI().SaveCheckIn(checkIn);

                await DisplayAlert("Success", "Your report has been submitted successfully", "OK");
                await Navigation.PushModalAsync(new Home());
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Submit Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }

        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                // The list is passed on unchanged together with 6, and the page
                // CommonMethod.PreviousQuestionPage returns is pushed modally on top of this one.
                await Navigation.PushModalAsync(CommonMethod.PreviousQuestionPage(questions, 6));
            }
            catch (Exception ex)
            {
                var eventLogItem = CommonMethod.GetEventLogDetails("Audio Record Page - Previous Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }
    }
}
