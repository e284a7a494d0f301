/*
 * Static helpers for the shared event log in App and for moving between question pages. The log
 * helpers stamp entries with App.IpAddress and add to or reset App.EventLogList, while the page
 * helpers map question ids to the pages that ask them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SupervisionMobile.Pages;
using SupervisionMobile.ViewModel;
using Xamarin.Forms;

namespace SupervisionMobile
{
    public static class CommonMethod
    {
        /// <summary>
        /// Depends on App's constructor having created EventLogList; any IPAddress already on the
        /// entry is overwritten with the current App.IpAddress.
        /// </summary>
        public static void AddEventToEventLog(EventLogViewModel eventLogViewModel)
        {
            try
            {
                eventLogViewModel.IPAddress = App.IpAddress;
                App.EventLogList.Add(eventLogViewModel);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces the list rather than clearing it, so any code holding the old list keeps its
        /// entries.
        /// </summary>
        public static void DestroyAllEvents()
        {
            App.EventLogList = new List<EventLogViewModel>();
        }

        /// <summary>
        /// The first argument is stored as EventDescription, not EventName; TimeStamp stays at its
        /// default and MobileInfo is empty.
        /// </summary>
        public static EventLogViewModel GetEventLogDetails(string eventName, string eventType, int userId, Exception ex = null)
        {
            EventLogViewModel model = new EventLogViewModel
            {
                EventDescription = eventName,
                UserId = userId,
                IPAddress = App.IpAddress,
                Logtype = eventType,
                MobileInfo = "",
                ex = ex
            };
            return model;
        }

        //the page that follows when the first of the remaining questions is answered (1 Address, 2 SpecialCondition, 5 OfficerInfo, else AudioRecord)
        public static Page NextQuestionPage(List<int> questions)
        {
            // Only the first id is examined and the list is passed on unchanged; for example [2,
            // 5] opens SpecialCondition with [2, 5], while an empty list or a first id of 3 or 4
            // opens AudioRecord.
            if (questions.Count > 0)
            {
                if (questions[0] == 1)
                {
                    return new Pages.Address(questions);
                }
                else if (questions[0] == 2)
                {
                    return new SpecialCondition(questions);
                }
                else if (questions[0] == 5)
                {
                    return new OfficerInfo(questions);
                }
            }
            return new AudioRecord(questions);
        }

        //the page of the last question asked below the given one, else ReportIn
        public static Page PreviousQuestionPage(List<int> questions, int below)
        {
            // The full set of question ids comes from Application.Current.Properties under
            // "questions"; without it the method falls back to ReportIn.
            var totalQuestions = Application.Current.Properties.ContainsKey("questions") ? (List<int>)Application.Current.Properties["questions"] : null;
            if (totalQuestions != null)
            {
                // Example: stored ids [1, 2, 4, 5] with below = 5 give [1, 2, 4], so maxId is 4
                // and PreviousPayment opens. The id is appended to the caller's own list before
                // the sorted copy is made. A largest id of 3, or no id below, ends at ReportIn.
                var list = totalQuestions.Distinct().Where(f => f < below).ToList();
                if (list.Count > 0)
                {
                    int maxId = list.Max();
                    questions.Add(maxId);
                    questions = questions.OrderBy(f => f).ToList();
                    if (maxId == 1)
                    {
                        return new Pages.Address(questions);
                    }
                    else if (maxId == 2)
                    {
                        return new SpecialCondition(questions);
                    }
                    else if (maxId == 4)
                    {
                        return new PreviousPayment(questions);
                    }
                    else if (maxId == 5)
                    {
                        return new OfficerInfo(questions);
                    }
                }
            }
            return new ReportIn();
        }

    }
}
