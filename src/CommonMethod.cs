using System;
using System.Collections.Generic;
using SupervisionMobile.ViewModel;

namespace SupervisionMobile
{
    public static class CommonMethod
    {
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

        public static void DestroyAllEvents()
        {
            App.EventLogList = new List<EventLogViewModel>();
        }

        public static EventLogViewModel GetEventLogDetails(string desc, string logtype, int userid, Exception exception)
        {
            EventLogViewModel model = new EventLogViewModel
            {
                EventDescription = desc,
                UserId = userid,
                IPAddress = App.IpAddress,
                Logtype = logtype,
                MobileInfo = "",
                ex = exception
            };
            return model;
        }

    }
}
