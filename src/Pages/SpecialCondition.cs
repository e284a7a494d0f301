/*
 * One step of the check-in questionnaire: it collects notes for question id 2 and routes to the
 * page for the next pending id. The page gets the list of still-pending ids from the previous
 * step. It prefills the notes from the CheckInViewModel under "checkin" and reads the full id list
 * from "questions" for going back. Next saves the notes into "checkin", drops 2 from the pending
 * list and opens the page for the new first id. Previous either re-adds id 1 and opens Address or
 * falls back to ReportIn. Both handlers log an event first and only log errors, never alerting.
 */
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SupervisionMobile.Pages
{
    public partial class SpecialCondition : ContentPage
    {
        /// <summary>
        /// Holds the caller's list object itself, so Remove and Add here change the same list the
        /// previous page passed in.
        /// </summary>
        List<int> questions;

        /// <summary>
        /// Stays null when no "checkin" property exists, in which case the notes are checked but
        /// never saved.
        /// </summary>
        CheckInViewModel checkIn;
        private List<int> TotalQuestions { get; set; }
        public SpecialCondition(List<int> questionList)
        {
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");

            questions = questionList;

            if (Application.Current.Properties.ContainsKey("checkin"))
            {
                checkIn = (CheckInViewModel)Application.Current.Properties["checkin"];
                if (!string.IsNullOrEmpty(checkIn.Notes))
                {
                    TxtNotes.Text = checkIn.Notes;
                }
            }
            
            // Read without a key check, so the "questions" property must exist before this page is
            // constructed.
            TotalQuestions = (List<int>)Application.Current.Properties["questions"];
        }

		EventLogAPI eventLogApi = new EventLogAPI();

		protected async void Next_SpecialCondition(object sender, EventArgs e)
        {
            try
            {
				EventLogViewModel eventDetails = CommonMethod.GetEventLogDetails("Special Condition Page - Next Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
				await eventLogApi.SaveEventToSolratorTicketingSystem(eventDetails);

				// Clears any earlier message so a valid retry doesn't show it again.
				LblNotes.Text = "";

                // Empty or whitespace-only notes stop here with a message; nothing is saved and
                // the page stays.
                if (string.IsNullOrWhiteSpace(TxtNotes.Text))
                {
                    LblNotes.Text = "Please enter some notes";
                    return;
                }

                if (checkIn != null)
                {
                    checkIn.Notes = TxtNotes.Text;
                    Application.Current.Properties["checkin"] = checkIn;
                    await Application.Current.SavePropertiesAsync();
                }

                // Remove deletes only the first 2 and keeps the order of the rest, so questions[0]
                // is the next pending id. For example, [2,5,7] becomes [5,7], and OfficerInfo
                // opens.
                questions.Remove(2);

                // Id 1 maps to Address, 2 to SpecialCondition and 5 to OfficerInfo; any other id,
                // or an empty list, opens AudioRecord.
                if (questions.Count > 0)
                {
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
                        await Navigation.PushModalAsync(new OfficerInfo (questions));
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
            catch (Exception ex)
            {
				// Errors are logged only; the user sees no alert and stays on this page.
				EventLogViewModel eventDetails = CommonMethod.GetEventLogDetails("Special Condition Page - Next Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
				await eventLogApi.SaveEventToSolratorTicketingSystem(eventDetails);
            }
        }

        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try
            {
				EventLogViewModel eventDetails = CommonMethod.GetEventLogDetails("Special Condition Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]));
				await eventLogApi.SaveEventToSolratorTicketingSystem(eventDetails);

				NavigateToPrevoiusPage();
            }
            catch (Exception ex)
            {
				EventLogViewModel eventDetails = CommonMethod.GetEventLogDetails("Special Condition Page - Previous Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
				await eventLogApi.SaveEventToSolratorTicketingSystem(eventDetails);
			}
        }

        /// <summary>
        /// Only ids below 2 survive the filter, so maxId can be at most 1. With "questions"
        /// [1,2,5,1], Distinct gives [1,2,5], the filter gives [1] and maxId is 1, so 1 is re-added
        /// and Address opens. With [2,5] the filtered list is empty, and with [0] maxId is 0; both
        /// open ReportIn.
        /// </summary>
        protected void NavigateToPrevoiusPage()
        {
            if (TotalQuestions != null)
            {
                // Distinct runs first so repeated ids in the stored list don't affect the filter
                // or the maximum.
                TotalQuestions = TotalQuestions.Distinct().ToList();

                var list = TotalQuestions.Where(f => f < 2).ToList();

                if (list.Count > 0)
                {
                    int maxId = list.OrderByDescending(f => f).FirstOrDefault();

                    if (maxId == 1)
                    {
                        questions.Add(1);
                        // Sorting ascending moves the re-added 1 to the front of the pending list
                        // handed to Address.
                        questions = questions.OrderBy(f => f).ToList();
                        Navigation.PushModalAsync(new Address(questions));
                    }
                    else if (maxId == 2)
                    {
                        questions.Add(2);
                        questions = questions.OrderBy(f => f).ToList();
                        Navigation.PushModalAsync(new SpecialCondition(questions));
                    }
                    else if (maxId == 5)
                    {
                        questions.Add (5);
                        questions = questions.OrderBy(f => f).ToList();
                        Navigation.PushModalAsync(new OfficerInfo (questions));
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
    }
}
