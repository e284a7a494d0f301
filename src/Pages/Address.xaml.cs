/*
 * Code-behind for a check-in page where the user confirms home and employer address details. The
 * constructor fills the entry fields from the shared "checkin" object in
 * Application.Current.Properties, or from the user's profile fetched from the server when no home
 * address is stored yet. Next validates the home fields, writes the entries back into that shared
 * object and opens the page for the next id in the question list. Previous walks back using the
 * "questions" list kept in the same properties store. Each page receives the question list from
 * the page before it and hands it on to the next.
 */
using Newtonsoft.Json;
using SupervisionMobile.API;
using SupervisionMobile.Pages;
using SupervisionMobile.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace SupervisionMobile.Pages
{
    public partial class Address : ContentPage
    {
        /// <summary>
        /// Question ids still to be visited, received from the previous page; the same list
        /// instance is changed and passed to the next page.
        /// </summary>
        List<int> questions;
        /// <summary>
        /// Shared check-in object taken from the "checkin" property; stays null when that key is
        /// absent, and FillCheckInDetails then saves nothing.
        /// </summary>
        CheckInViewModel chekViewModel;
        UserViewModel UserViewModel { get; set; }
        /// <summary>
        /// Full question list read from the "questions" property; only NavigateToPrevoiusPage uses
        /// it.
        /// </summary>
        List<int> TotalQuestions { get; set; }
        EventLogAPI eventLogApi = new EventLogAPI();

        /// <summary>
        /// Loads the signed-in user's profile into UserViewModel using the token and user id stored
        /// in the application properties. A missing key makes the dictionary indexer throw, and the
        /// catch rethrows it unchanged.
        /// </summary>
        private async Task UserDetailsAsync()
        {
            try
            {
               LoginAPI userAPi = new LoginAPI();
                string token = Convert.ToString(Application.Current.Properties["token"]);
                UserViewModel = await userAPi.GetUserListByUserId(Convert.ToInt32(Application.Current.Properties["userid"]), token);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds the page and pre-fills the entries. A value already stored in the check-in object
        /// takes priority; otherwise the server profile is used and copied into the check-in object
        /// first. Errors are shown as alerts instead of escaping the constructor.
        /// </summary>
        public Address(List<int> questionList)
        {
            try
            {
                InitializeComponent();

                LblTitle.TextColor = Color.FromHex("#102f66");
                questions = questionList;
                // Without a "checkin" entry no field is pre-filled and chekViewModel stays null.
                if (Application.Current.Properties.ContainsKey("checkin"))
                {
                    chekViewModel = (CheckInViewModel)Application.Current.Properties["checkin"];
                    // A non-empty HomeAddress1 is taken to mean the details were entered before,
                    // so all twelve fields are restored from the check-in object and the server is
                    // not called.
                    if (!string.IsNullOrEmpty(chekViewModel.HomeAddress1))
                    {
                        TxtAddress1.Text = chekViewModel.HomeAddress1;
                        TxtAddress2.Text = chekViewModel.HomeAddress2;
                        TxtState.Text = chekViewModel.HomeState;
                        TxtCity.Text = chekViewModel.HomeCity;
                        TxtZip.Text = chekViewModel.HomeZip;
                        TxtPhone.Text = chekViewModel.HomePhone;
                        TxtEmployeeName.Text = chekViewModel.EmployerName;
                        TxtEmpAddress1.Text = chekViewModel.EmployerAddress1;
                        TxtEmpAddress2.Text = chekViewModel.EmployerAddress2;
                        TxtEmpState.Text = chekViewModel.EmployerState;
                        TxtEmpCity.Text = chekViewModel.EmployerCity;
                        TxtEmpZip.Text = chekViewModel.EmployerZip;
                    }
                    else
                    {
                        // The constructor cannot await, so the fetch is run on the thread pool and
                        // the caller blocks until it ends. A failure inside arrives wrapped in an
                        // AggregateException, which the first catch below unwraps.
                        Task.Run(() => UserDetailsAsync()).Wait();    
                        // The profile is copied into the check-in object before the entries are
                        // filled, so the shared object and the screen start out with the same
                        // values.
                        chekViewModel.HomeAddress1 =UserViewModel.Address1;
                        chekViewModel.HomeAddress2 = UserViewModel.Address2;
                        chekViewModel.HomeState = UserViewModel.State;
                        chekViewModel.HomeCity = UserViewModel.City;
                        chekViewModel.HomeZip = UserViewModel.Zip;
                        chekViewModel.HomePhone = UserViewModel.Phone;
                        chekViewModel.EmployerName = UserViewModel.EmployerName;
                        chekViewModel.EmployerAddress1 = UserViewModel.EmployerAddress1;
                        chekViewModel.EmployerAddress2 =UserViewModel.EmployerAddress2;
                        chekViewModel.EmployerState = UserViewModel.EmployerState;
                        chekViewModel.EmployerCity = UserViewModel.EmployerCity;
                        chekViewModel.EmployerZip =UserViewModel.EmployerZip;

                        TxtAddress1.Text = chekViewModel.HomeAddress1;
                        TxtAddress2.Text = chekViewModel.HomeAddress2;
                        TxtState.Text = chekViewModel.HomeState;
                        TxtCity.Text = chekViewModel.HomeCity;
                        TxtZip.Text = chekViewModel.HomeZip;
                        TxtPhone.Text = chekViewModel.HomePhone;
                        TxtEmployeeName.Text = chekViewModel.EmployerName;
                        TxtEmpAddress1.Text = chekViewModel.EmployerAddress1;
                        TxtEmpAddress2.Text = chekViewModel.EmployerAddress2;
                        TxtEmpState.Text = chekViewModel.EmployerState;
                        TxtEmpCity.Text = chekViewModel.EmployerCity;
                        TxtEmpZip.Text = chekViewModel.EmployerZip;
                    }
                }

                // When no question list is stored, a ReportIn page is pushed instead; the push is
                // not awaited because a constructor cannot await.
                if (Application.Current.Properties.ContainsKey("questions"))
                {
                    TotalQuestions = (List<int>)Application.Current.Properties["questions"];
                }
                else
                {
                    Navigation.PushModalAsync(new ReportIn());
                }
            }
            catch (AggregateException ae)
            {
                // InnerException is the first wrapped exception. A WebException with
                // ConnectFailure status means the device could not reach the server, so the
                // offline message is shown. Every other case gets the generic server message.
                if (ae.InnerExceptions.Count > 0 && ae.InnerException is System.Net.WebException)
                {
                    if (((System.Net.WebException)ae.InnerException).Status == System.Net.WebExceptionStatus.ConnectFailure)
                    {
                        DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");

                    }
                    else
                    {
                        DisplayAlert("Error !", "An error occurred on the server, please try again" + ae.Message, "OK");
                    }
                }
                else
                {
                    DisplayAlert("Error !", "An error occurred on the server, please try again" + ae.Message, "OK");
                }

            }
            catch (System.Net.WebException wex)
            {
                if (wex.Status == System.Net.WebExceptionStatus.ConnectFailure)
                {
                    DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");

                }
                else
                {
                    DisplayAlert("Error !", "An error occurred on the server, please try again" + wex.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Error !", "An error occurred on the server, please try again" + ex.Message, "OK");
            }
        }
        /// <summary>
        /// Next button handler. It logs the click, clears the old error marks, validates, saves the
        /// entries and routes on the first remaining question id. If either log call throws, the
        /// catch logs an error entry and shows an alert.
        /// </summary>
        protected async void Next_Address(object sender, EventArgs e)
        {
            try
            {
                var eventLogObj = CommonMethod.GetEventLogDetails("Address Details Entries Page - Next clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                var response = await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogObj);
                InitializeValidation();
                if (Validate())
                {
                    FillCheckInDetails();
                    // Removes the first 1 from the list, which is this page's id, so the next page
                    // sees only the questions still ahead. Example: [1, 2, 5] becomes [2, 5] and
                    // SpecialCondition opens.
                    questions.Remove(1);
                    if (questions != null && questions.Count > 0)
                    {
                        // The routes are 1 to Address, 2 to SpecialCondition and 5 to OfficerInfo.
                        // Any other leading id, 4 included, goes to AudioRecord, as does an empty
                        // list.
                        if (questions[0] == 1)
                        {
                            await Navigation.PushModalAsync(new Address(questions));
                        }
                        else if (questions[0] == 2)
                        {
                            await Navigation.PushModalAsync(new SpecialCondition(questions));
                        }
                        else if (questions[0] == 5)
                        {
                            await Navigation.PushModalAsync(new OfficerInfo(questions));
                        }
                        else
                        {
                            await Navigation.PushModalAsync(new AudioRecord(questions));
                        }
                    }
                    else
                    {
                        await Navigation.PushModalAsync(new AudioRecord(questions));
                    }
                }
            }
            catch (Exception ex)
            {
                var eventLogObj = CommonMethod.GetEventLogDetails("Address Details Entries Page - Next clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                var response = await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogObj);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }
        /// <summary>
        /// Clears every asterisk label so marks from an earlier attempt do not stay after the user
        /// corrects a field.
        /// </summary>
        private void InitializeValidation()
        {
            LblAddress1.Text = "";
            LblState.Text = "";
            LblCity.Text = "";
            LblZip.Text = "";
            LblPhone.Text = "";
            LblEmpName.Text = "";
            LblEmpAddress1.Text = "";
            LblEmpState.Text = "";
            LblEmpCity.Text = "";
            LblEmpZip.Text = "";
        }
        private bool Validate()
        {
            bool hasError = false;
            if (string.IsNullOrWhiteSpace(TxtAddress1.Text))
            {
                LblAddress1.Text = "*";
                hasError = true;
            }
            if (string.IsNullOrWhiteSpace(TxtState.Text))
            {
                LblState.Text = "*";
                hasError = true;
            }
            if (string.IsNullOrWhiteSpace(TxtCity.Text))
            {
                LblCity.Text = "*";
                hasError = true;
            }
            if (string.IsNullOrWhiteSpace(TxtZip.Text))
            {
                LblZip.Text = "*";
                hasError = true;
            }
            if (string.IsNullOrWhiteSpace(TxtPhone.Text))
            {
                LblPhone.Text = "*";
                hasError = true;
            }

            if (hasError)
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        /// <summary>
        /// Copies all twelve entries into the shared check-in object and stores it back under
        /// "checkin", so later pages and a reopened Address page see the edits.
        /// </summary>
        private void FillCheckInDetails()
        {
            if (chekViewModel != null)
            {
                chekViewModel.HomeAddress1 = TxtAddress1.Text;
                chekViewModel.HomeAddress2 = TxtAddress2.Text;
                chekViewModel.HomeState = TxtState.Text;
                chekViewModel.HomeCity = TxtCity.Text;
                chekViewModel.HomeZip = TxtZip.Text;
                chekViewModel.HomePhone = TxtPhone.Text;
                chekViewModel.EmployerName = TxtEmployeeName.Text;
                chekViewModel.EmployerAddress1 = TxtEmpAddress1.Text;
                chekViewModel.EmployerAddress2 = TxtEmpAddress2.Text;
                chekViewModel.EmployerState = TxtEmpState.Text;
                chekViewModel.EmployerCity = TxtEmpCity.Text;
                chekViewModel.EmployerZip = TxtEmpZip.Text;

                Application.Current.Properties["checkin"] = chekViewModel;
                // The save is started but not awaited, so navigation can go on before the write to
                // storage finishes.
                Application.Current.SavePropertiesAsync();
            }
        }

        /// <summary>
        /// Previous button handler. It logs the click, then navigates back. If logging or
        /// navigation throws synchronously, an error entry is logged and an alert is shown.
        /// </summary>
        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
                var eventLogObj = CommonMethod.GetEventLogDetails("Address Details Entries Page - Previous clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                var response = await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogObj);
                NavigateToPrevoiusPage();
            }
            catch (Exception ex)
            {
                var eventLogObj = CommonMethod.GetEventLogDetails("Address Details Entries Page - Previous clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                var response = await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogObj);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }
        /// <summary>
        /// Chooses the page to reopen from the stored full question list. Duplicates are removed
        /// first. Among the entries below 1, the largest is taken as the target. That id is added
        /// back into the pending list, which is sorted again so it comes first, and the matching
        /// page is pushed. No stored list, no entry below 1 or an unmatched id leads to ReportIn.
        /// </summary>
        protected void NavigateToPrevoiusPage()
        {
            try
            {
                if (TotalQuestions != null)
                {
                    TotalQuestions = TotalQuestions.Distinct().ToList();
                    var questionList = TotalQuestions.Where(f => f < 1).ToList();
                    if (questionList.Count > 0)
                    {
                        // Example: the entries [0, -2] give 0, which matches no branch, so
                        // ReportIn is opened.
                        var previousPage = questionList.OrderByDescending(f => f).FirstOrDefault();
                        if (previousPage == 1)
                        {
                            questions.Add(1);
                            // Sorting ascending puts the re-added id at index 0, so that page's
                            // own Next handler will route past it again in order.
                            questions = questions.OrderBy(f => f).ToList();
                            Navigation.PushModalAsync(new Address(questions));
                        }
                        else if (previousPage == 2)
                        {
                            questions.Add(2);
                            questions = questions.OrderBy(f => f).ToList();
                            Navigation.PushModalAsync(new SpecialCondition(questions));
                        }
                        else if (previousPage == 4)
                        {
                            questions.Add(4);
                            questions = questions.OrderBy(f => f).ToList();
                            Navigation.PushModalAsync(new PreviousPayment(questions));
                        }
                        else if (previousPage == 5)
                        {
                            questions.Add(5);
                            questions = questions.OrderBy(f => f).ToList();
                            Navigation.PushModalAsync(new OfficerInfo(questions));
                        }
                        else
                        {
                            Navigation.PushModalAsync(new ReportIn());
                        }
                    }
                    else
                    {
                        Navigation.PushModalAsync(new ReportIn());
                    }
                }
                else
                {
                    Navigation.PushModalAsync(new ReportIn());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
