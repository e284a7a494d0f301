/*
 * Drives a five-question yes/no check-in form and routes the user onward from it. Two lists track
 * state: QuestionsChecked holds every question answered either way, and YesAnswerdQuestions holds
 * the ones answered yes. The constructor restores earlier answers from the "questionsChecked"
 * application property. The tap handlers keep the images and both lists in step. ContinueClick
 * validates, writes flags onto a fresh CheckInViewModel, persists the yes answers and the check-in
 * to application properties, and opens the next page chosen from the lowest remaining yes answer.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Collections.Generic;
using SupervisionMobile.API;

namespace SupervisionMobile.Pages
{
    public partial class ReportIn : ContentPage
    {
        /// <summary>
        /// Replaced in ContinueClick by a copy of the stored "checkin" property; the instance made
        /// in the constructor is only a starting value.
        /// </summary>
        private ViewModel.CheckInViewModel checkIn;
        /// <summary>
        /// Sorted yes answers rebuilt on each Continue and saved under "questionsChecked", which is
        /// the key the constructor reads back as yes answers.
        /// </summary>
        public List<int> QuestionCheckedMaster { get; set; }
        /// <summary>
        /// Question numbers (1-5) currently answered yes; the Yes handlers add and the No handlers
        /// remove, so no number is held twice.
        /// </summary>
        public List<int> YesAnswerdQuestions = new List<int>();
        /// <summary>
        /// Question numbers answered either yes or no; handlers only add, so once answered a
        /// question stays counted even if the answer flips.
        /// </summary>
        public List<int> QuestionsChecked = new List<int>();
        EventLogAPI eventLogApi = new EventLogAPI();

        public ReportIn()
        {
            InitializeComponent();
            LblTitle.TextColor = Color.FromHex("#102f66");
            checkIn = new ViewModel.CheckInViewModel();

            // Both checks are needed: the key may be absent, and a stored null would make the
            // Except and foreach below throw.
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("questionsChecked") && Xamarin.Forms.Application.Current.Properties["questionsChecked"] != null)
            {
                // After this cast, QuestionsChecked and YesAnswerdQuestions below refer to the
                // same list instance held in Properties, so later taps also change that stored
                // list until the Concat replaces QuestionsChecked.
                var resevedData = (List<int>)Xamarin.Forms.Application.Current.Properties["questionsChecked"];
                QuestionsChecked = resevedData;

                List<int> questionList = new List<int>() { 1, 2, 3, 4, 5 };
                // Questions not among the saved yes answers are treated as answered no, e.g. saved
                // [1,3] gives remainedAnswers [2,4,5].
                var remainedAnswers = questionList.Except(resevedData).ToList();

                // Makes QuestionsChecked hold all five numbers (e.g. [1,3,2,4,5]), so a restored
                // form passes ValidateQuestions without new taps.
                QuestionsChecked = QuestionsChecked.Concat(remainedAnswers).ToList();

                YesAnswerdQuestions = resevedData;
                foreach (var item in resevedData)
                {
                    if (item == 1)
                    {
                        Yes1.Source = "chec.png";
                        No1.Source = "unch.png";
                    }
                    if (item == 2)
                    {
                        Yes2.Source = "chec.png";
                        No2.Source = "unch.png";
                    }
                    // Question 3 alone also shows the bold contact warning when restored as yes.
                    if (item == 3)
                    {
                        LblQues3Error.Text = "Please contact your officer immediately";
                        LblQues3Error.FontAttributes = FontAttributes.Bold;
                        Yes3.Source = "chec.png";
                        No3.Source = "unch.png";
                    }
                    if (item == 4)
                    {
                        Yes4.Source = "chec.png";
                        No4.Source = "unch.png";
                    }
                    if (item == 5)
                    {
                        Yes5.Source = "chec.png";
                        No5.Source = "unch.png";
                    }
                }

                // Shows the "no" image for every question that was not saved as yes.
                foreach (var item in remainedAnswers)
                {
                    if (item == 1)
                    {
                        No1.Source = "chec.png";
                        Yes1.Source = "unch.png";
                    }
                    if (item == 2)
                    {
                        No2.Source = "chec.png";
                        Yes2.Source = "unch.png";
                    }
                    if (item == 3)
                    {
                        No3.Source = "chec.png";
                        Yes3.Source = "unch.png";
                    }
                    if (item == 4)
                    {
                        No4.Source = "chec.png";
                        Yes4.Source = "unch.png";
                    }
                    if (item == 5)
                    {
                        No5.Source = "chec.png";
                        Yes5.Source = "unch.png";
                    }
                }

            }

        }


        /// <summary>
        /// Each Yes handler selects its image, records the question as answered yes without
        /// duplicating it, and clears that question's error text.
        /// </summary>
        public void Yes1_Tapped(object sender, EventArgs args)
        {
            Yes1.Source = "chec.png";
            No1.Source = "unch.png";
            if (!YesAnswerdQuestions.Contains(1))
            { YesAnswerdQuestions.Add(1); }
            if (!QuestionsChecked.Contains(1))
            { QuestionsChecked.Add(1); }
            LblQues1Error.Text = "";
        }

        /// <summary>
        /// Each No handler selects the "no" image, drops the question from the yes list if present,
        /// but still records it as answered so validation passes.
        /// </summary>
        public void No1_Tapped(object sender, EventArgs args)
        {
            No1.Source = "chec.png";
            Yes1.Source = "unch.png";
            if (YesAnswerdQuestions.Contains(1))
            { YesAnswerdQuestions.Remove(1); }
            if (!QuestionsChecked.Contains(1))
            { QuestionsChecked.Add(1); }
            LblQues1Error.Text = "";
        }

        public void Yes2_Tapped(object sender, EventArgs args)
        {
            Yes2.Source = "chec.png";
            No2.Source = "unch.png";
            if (!YesAnswerdQuestions.Contains(2))
            { YesAnswerdQuestions.Add(2); }
            if (!QuestionsChecked.Contains(2))
            { QuestionsChecked.Add(2); }
            LblQues2Error.Text = "";
        }

        public void No2_Tapped(object sender, EventArgs args)
        {
            No2.Source = "chec.png";
            Yes2.Source = "unch.png";
            if (YesAnswerdQuestions.Contains(2))
            { YesAnswerdQuestions.Remove(2); }
            if (!QuestionsChecked.Contains(2))
            { QuestionsChecked.Add(2); }
            LblQues2Error.Text = "";
        }

        /// <summary>
        /// Unlike the other Yes handlers, question 3 shows the bold contact warning in its error
        /// label instead of clearing it.
        /// </summary>
        public void Yes3_Tapped(object sender, EventArgs args)
        {
            LblQues3Error.Text = "";
            Yes3.Source = "chec.png";
            No3.Source = "unch.png";

            LblQues3Error.Text = "Please contact your officer immediately";
            LblQues3Error.FontAttributes = FontAttributes.Bold;
            LblQues3Error.IsVisible = true;
            if (!YesAnswerdQuestions.Contains(3))
            { YesAnswerdQuestions.Add(3); }
            if (!QuestionsChecked.Contains(3))
            { QuestionsChecked.Add(3); }
        }

        /// <summary>
        /// Reverses the question 3 warning: empties the label, hides it and removes the bold, then
        /// records a no answer.
        /// </summary>
        public void No3_Tapped(object sender, EventArgs args)
        {
            No3.Source = "chec.png";
            Yes3.Source = "unch.png";
            LblQues3Error.Text = "";
            LblQues3Error.IsVisible = false;
            LblQues3Error.FontAttributes = FontAttributes.None;
            if (YesAnswerdQuestions.Contains(3))
            { YesAnswerdQuestions.Remove(3); }
            if (!QuestionsChecked.Contains(3))
            { QuestionsChecked.Add(3); }
            LblQues3Error.Text = "";
        }

        public void Yes4_Tapped(object sender, EventArgs args)
        {
            Yes4.Source = "chec.png";
            No4.Source = "unch.png";
            if (!YesAnswerdQuestions.Contains(4))
            { YesAnswerdQuestions.Add(4); }
            if (!QuestionsChecked.Contains(4))
            { QuestionsChecked.Add(4); }
            LblQues4Error.Text = "";
        }

        public void No4_Tapped(object sender, EventArgs args)
        {
            No4.Source = "chec.png";
            Yes4.Source = "unch.png";
            if (YesAnswerdQuestions.Contains(4))
            { YesAnswerdQuestions.Remove(4); }
            if (!QuestionsChecked.Contains(4))
            { QuestionsChecked.Add(4); }
            LblQues4Error.Text = "";
        }

        public void Yes5_Tapped(object sender, EventArgs args)
        {
            Yes5.Source = "chec.png";
            No5.Source = "unch.png";
            if (!YesAnswerdQuestions.Contains(5))
            { YesAnswerdQuestions.Add(5); }
            if (!QuestionsChecked.Contains(5))
            { QuestionsChecked.Add(5); }
            LblQues5Error.Text = "";
        }

        public void No5_Tapped(object sender, EventArgs args)
        {
            No5.Source = "chec.png";
            Yes5.Source = "unch.png";
            if (YesAnswerdQuestions.Contains(5))
            { YesAnswerdQuestions.Remove(5); }
            if (!QuestionsChecked.Contains(5))
            { QuestionsChecked.Add(5); }
            LblQues5Error.Text = "";
        }

        protected async void ContinueClick(object sender, EventArgs args)
        {
            try
            {
                // The click is logged before validation, so it is recorded even when the form has
                // unanswered questions.
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Yes/No Questions Page - Continue Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);


                if (ValidateQuestions())
                {
                    // get all yes questions - sorted
                    var questions = YesAnswerdQuestions.OrderBy(f => f).ToList();
                    var actualQuestions = new List<int>();
                    // get checkin object through properties
                    if (Application.Current.Properties.ContainsKey("checkin"))
                    {
                        checkIn = (SupervisionMobile.ViewModel.CheckInViewModel)
                         Application.Current.Properties["checkin"];
                        // An existing stored check-in keeps its GPS values but has its UserId
                        // refreshed from the "userid" property.
                        checkIn.UserId = Convert.ToInt32(Application.Current.Properties["userid"]);
                    }
                    // if checkin object not through properties, create properties and set default value
                    else
                    {
                        // Without a latitude from App, the check-in is created with empty GPS
                        // strings rather than left unset.
                        if (!string.IsNullOrEmpty(App.Latitude))
                        {
                            checkIn = new SupervisionMobile.ViewModel.CheckInViewModel()
                            {
                                Gpslatitude = App.Latitude,
                                Gpslongitude = App.Longitude,
                                UserId = Convert.ToInt32(Application.Current.Properties["userid"])
                            };
                            Application.Current.Properties["checkin"] = checkIn;
                        }
                        else
                        {
                            checkIn = new SupervisionMobile.ViewModel.CheckInViewModel()
                            {
                                Gpslatitude = "",
                                Gpslongitude = "",
                                UserId = Convert.ToInt32(Application.Current.Properties["userid"])
                            };
                            Application.Current.Properties["checkin"] = checkIn;

                        }

                    }
                    // Both branches above leave a "checkin" entry, so this block always runs once
                    // validation passes.
                    if (Application.Current.Properties.ContainsKey("checkin"))
                    {
                        checkIn = (SupervisionMobile.ViewModel.CheckInViewModel)
                           Application.Current.Properties["checkin"];
                        //deep clone
                        checkIn = new ViewModel.CheckInViewModel()
                        { Gpslatitude = checkIn.Gpslatitude, Gpslongitude = checkIn.Gpslongitude, UserId = checkIn.UserId };
                        QuestionCheckedMaster = new List<int>();

                        foreach (var item in questions)
                        {

                            QuestionCheckedMaster.Add(item);
                            // Question 3 is kept out of the "questions" property but still sets
                            // HasArrested and stays in QuestionCheckedMaster.
                            if (item != 3)
                                actualQuestions.Add(item);
                            // 1 - addresss yes/no
                            if (item == 1)
                            {
                                checkIn.HasAddressChanged = true;
                            }
                            else if (item == 2)
                            {
                                checkIn.HasSpecialCondition = true;
                            }
                            else if (item == 3)
                            {
                                checkIn.HasArrested = true;
                            }
                            else if (item == 4)
                            {
                                checkIn.HasPayment = true;
                            }
                            else if (item == 5)
                            {
                                checkIn.HasAppointmentWithOfficer = true;
                            }

                        }
                        // Example: yes on 2, 3 and 5 stores "questions" [2,5] and
                        // "questionsChecked" [2,3,5].
                        Application.Current.Properties["questions"] = actualQuestions;
                        Application.Current.Properties["questionsChecked"] = QuestionCheckedMaster;
                        await Application.Current.SavePropertiesAsync();
                        // Questions 3 and 4 lead to no page of their own, so they are removed
                        // before choosing the next page. With yes on 2, 3 and 5, the list becomes
                        // [2,5] and SpecialCondition is opened.
                        if (questions.Contains(3))
                        {
                            questions.Remove(3);
                        }
                        if (questions.Contains(4))
                        {
                            questions.Remove(4);
                        }
                        // The check-in is stored only after its flags are set, then saved in a
                        // second call so the updated object is persisted.
                        Application.Current.Properties["checkin"] = checkIn;
                        await Application.Current.SavePropertiesAsync();
                        //Check Condition 1 - yes - navigate to Address; 
                        //if not call AudioRecord route
                        if (questions.Count > 0)
                        {
                            // when front element yes, then display Address page and 
                            // audio record after that, otherwise check second element with Special condition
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
                            // With no routable yes answers left, an empty list goes to
                            // AudioRecord.
                            await Navigation.PushModalAsync(new AudioRecord(questions));
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                //If any error log into the event server
                var eventLogViewModel = CommonMethod.GetEventLogDetails("Yes/No Questions Page - Continue Clicked", "Error", Convert.ToInt32(Application.Current.Properties["userid"]), ex);
                // Failures are logged as "Error" with the exception before the full exception text
                // is shown to the user.
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);

                await DisplayAlert("Error", ex.ToString(), "OK");
            }
        }

        /// <summary>
        /// Returns true only when all of 1-5 appear in QuestionsChecked. Every error label is
        /// cleared first, and the question 3 warning is restored if 3 is answered yes. Example:
        /// answered [1,2,4] leaves [3,5], both labels show the prompt, and the result is false.
        /// </summary>
        protected bool ValidateQuestions()
        {
            try
            {
                List<int> questionList = new List<int>() { 1, 2, 3, 4, 5 };
                bool hasError = false;
                var remainedAnswers = questionList.Except(QuestionsChecked).ToList();
                LblQues1Error.Text = "";
                LblQues2Error.Text = "";
                LblQues3Error.Text = YesAnswerdQuestions.Contains(3) ? "Please contact your officer immediately" : "";
                LblQues4Error.Text = "";
                LblQues5Error.Text = "";
                // if any question is not selected - individually display error
                foreach (var item in remainedAnswers)
                {
                    switch (item)
                    {
                        case 1:
                            LblQues1Error.Text = "Please select yes or no";
                            hasError = true;
                            break;
                        case 2:
                            LblQues2Error.Text = "Please select yes or no";
                            hasError = true;
                            break;
                        // An unanswered question 3 gets the prompt in place of the warning set
                        // above.
                        case 3:
                            LblQues3Error.Text = "Please select yes or no";
                            hasError = true;
                            break;
                        case 4:
                            LblQues4Error.Text = "Please select yes or no";
                            hasError = true;
                            break;
                        case 5:
                            LblQues5Error.Text = "Please select yes or no";
                            hasError = true;
                            break;
                    }

                }
                // if any value available in list, then return "not valid"
                return hasError ? false : true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Clears the stored "questions" and sets "refreshQuestions" to "1" before logging and
        /// opening Home modally. "questionsChecked" is left in place, so reopening this page
        /// restores the answers.
        /// </summary>
        protected async void PreviousClicked(object sender, EventArgs e)
        {
            Application.Current.Properties["questions"] = null;
            Application.Current.Properties["refreshQuestions"] = "1";

            var eventLogViewModel = CommonMethod.GetEventLogDetails("Yes/No Questions Page - Previous Clicked", "Event", Convert.ToInt32(Application.Current.Properties["userid"]), null);
            await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogViewModel);

            await Navigation.PushModalAsync(new Home());
        }
    }
}
