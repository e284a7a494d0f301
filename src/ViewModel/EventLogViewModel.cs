/*
 * One log entry, as built by CommonMethod.GetEventLogDetails.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class EventLogViewModel
    {
        public int EventLogId { get; set; }

        public string EventName { get; set; }

        public string EventDescription { get; set; }

        public DateTime TimeStamp { get; set; }

        public string IPAddress { get; set; }

        public int UserId { get; set; }

        public string Logtype { get; set; }
        public string MobileInfo { get; set; }

        /// <summary>
        /// Holds the exception object itself; GetEventLogDetails fills this but leaves
        /// ExceptionObject empty.
        /// </summary>
        public Exception ex { get; set; }

        public string ExceptionObject { get; set; }
    }
}
