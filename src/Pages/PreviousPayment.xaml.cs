/*
 * Collects the amount of a previous payment as one step in a check-in question sequence. Questions
 * are identified by integer ids, and this page handles id 4. The constructor pre-fills the amount
 * from the stored "checkin" model, reads the full question list from application properties and
 * saves it back. Next validates the amount, stores it on the check-in, drops id 4 from the
 * remaining list and routes by the first remaining id. Previous chooses the page for the highest
 * earlier id below 4, or ReportIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
    public partial class PreviousPayment : ContentPage
    {
        /// <summary>
        /// Ids of the questions still to ask. This same list instance is handed to whichever page
        /// is pushed next.
        /// </summary>
        List<int> questions;
        CheckInViewModel checkIn;
        /// <summary>
        /// Full list of question ids from application properties, used only to find the previous
        /// step.
        /// </summary>
        private List<int> TotalQuestions
        {
            get; set;
        }
        EventLogAPI eventLogApi = new EventLogAPI();
        public PreviousPayment(List<int> questionList)
        {
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");
            questions = questionList;
            // Without a stored check-in, the amount field starts empty and Next does not store the
            // amount anywhere.
            if (Application.Current.Properties.ContainsKey("checkin"))
            {
                checkIn = (CheckInViewModel)Application.Current.Properties["checkin"];
                // A zero or negative stored amount leaves the field blank.
                if(checkIn.PaymentAmount>0)
                    TxtPayment.Text= checkIn.PaymentAmount.ToString();
            }
            // Reads the stored question list and writes it back before persisting; the save is not
            // awaited.
            TotalQuestions = (List<int>)Application.Current.Properties["questions"];
            Application.Current.Properties["questions"] = TotalQuestions;
            Application.Current.SavePropertiesAsync();
        }
        protected async void Next_PreviousPayment(object sender, EventArgs e)
        {
            try {
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Previous Payment Page - Next Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);
                LblPayment.Text = "";
                if (string.IsNullOrWhiteSpace(TxtPayment.Text)) {
                    LblPayment.Text = "Please enter previous payment";
                    return;
                }
                decimal amount;
                // The text must parse as a decimal under the current culture, e.g. "12.50" gives
                // 12.50.
                if (!decimal.TryParse(TxtPayment.Text, out amount))
                {
                    LblPayment.Text = "Please enter valid amount";
                    return;
                }
                if (checkIn != null)
                {
                    checkIn.PaymentAmount = Convert.ToDecimal(TxtPayment.Text);
                    Application.Current.Properties["checkin"] = checkIn;
                    await Application.Current.SavePropertiesAsync();
                }
                // Removes the first occurrence of 4, this page's id; if 4 is absent nothing
                // changes.
                questions.Remove(4);
                // Routes by the lowest-positioned remaining id, e.g. [2, 5] opens
                // SpecialCondition. Any unlisted id, or an empty list, leads to AudioRecord.
                if (questions.Count > 0) {
                    if (questions[0] == 1) {
                        await Navigation.PushModalAsync(new Address(questions));
                    } else if (questions[0] == 2) {
                        await Navigation.PushModalAsync(new SpecialCondition(questions));
                    } else if (questions[0] == 4) {
                        await Navigation.PushModalAsync(new PreviousPayment(questions));
                    } else if (questions[0] == 5) {
                        await Navigation.PushModalAsync(new OfficerInfo(questions));
                    } else {
                        await Navigation.PushModalAsync(new AudioRecord(questions));
                    }
                } else {
                    await Navigation.PushModalAsync(new AudioRecord(questions));
                }
            }catch(Exception ex) {
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Previous Payment Page - Next Clicked","Error" ,Convert.ToInt32(Application.Current.Properties["userid"]),ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);
            }
        }
        protected async void PreviousClicked(object sender, EventArgs e)
        {
            try {
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Previous Payment Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);
                // Navigation here is started without being awaited.
                NavigateToPrevoiusPage();
            } catch (Exception ex) {
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Previous Payment Page - Previous Clicked","Error" ,Convert.ToInt32(Application.Current.Properties["userid"]),ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);
            }
           
        }
        /// <summary>
        /// Deduplicates the full list, keeps ids below 4, and re-adds the largest to the remaining
        /// questions before opening its page. Example: total [1, 2, 4, 5] gives [1, 2] and a max of
        /// 2, so questions [4, 5] become [2, 4, 5] and SpecialCondition opens. A max of 3, no ids
        /// below 4, or no stored list all lead to ReportIn.
        /// </summary>
        protected void NavigateToPrevoiusPage()
        {
            if (TotalQuestions != null)
            {
                TotalQuestions = TotalQuestions.Distinct().ToList();
                var list = TotalQuestions.Where(f => f < 4).ToList();
                if (list.Count > 0)
                {
                    int maxId = list.OrderByDescending(f => f).FirstOrDefault();
                    if (maxId == 1)
                    {
                        questions.Add(1);
                        // Sorting ascending puts the re-added earlier id at index 0, which is the
                        // position the forward routing in Next reads from.
                        questions = questions.OrderBy(f => f).ToList();
                        Navigation.PushModalAsync(new Address(questions));
                    }
                    else if (maxId == 2)
                    {
                        questions.Add(2);
                        questions = questions.OrderBy(f => f).ToList();
                        Navigation.PushModalAsync(new SpecialCondition(questions));
                    }
                    else if (maxId == 4)
                    {
                        questions.Add(4);
                        questions = questions.OrderBy(f => f).ToList();
                        Navigation.PushModalAsync(new PreviousPayment(questions));
                    }
                    else if (maxId == 5)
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
    }
}
