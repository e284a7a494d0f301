/*
 * Holds the REST endpoint strings and two enums used across the app. Most endpoints are built from
 * one base URL, which the SUPERVISION_API_URL environment variable can override; entries with a
 * {0} placeholder are filled later with string.Format.
 */
namespace SupervisionMobile
{
    public static class Constants
    {

        /// <summary>
        /// Static fields initialise in textual order, so this field must stay above the endpoints
        /// that interpolate it; if it were moved below them, they would be built with an empty
        /// base.
        /// </summary>
        private static string baseUrl = System.Environment.GetEnvironmentVariable("SUPERVISION_API_URL") ?? "https://api.fieldmonitor.example/api/";

        public static string RestUrlLogin = $"{baseUrl}Authentication";
        public static string RestUrlFile = $"{baseUrl}File/upload";
        public static string RestUrlCheckIn = $"{baseUrl}CheckIn";
        public static string RestUrlPaymentDue = $"{baseUrl}User/payment-due";
        public static string RestUrlUpdatePaymentDue = $"{baseUrl}Payment";
        /// <summary>
        /// The doubled braces leave a literal {0} in the result, so string.Format(RestUrlUser, 42)
        /// ends in "User/42".
        /// </summary>
        public static string RestUrlUser = $"{baseUrl}User/{{0}}";
        public static string RestUrlOfficerByUser = $"{baseUrl}User/{{0}}/officer";
        public static string RestUrlPayment = $"{baseUrl}Payment";
        public static string RestUrlCompany = $"{baseUrl}Company/{{0}}";
        public static string RestUrlEventLog = $"{baseUrl}EventLog/SaveEvent";
        public static string RestUrlEventLogTickets = $"{baseUrl}EventLog";
        public static string RestUrlAppConfig = $"{baseUrl}AppConfiguration/GetConfigurationSettings/";

        /// <summary>
        /// These two use a fixed host and are not affected by SUPERVISION_API_URL.
        /// </summary>
        public static string RestUrlLastCheckin = "https://login.fieldmonitor.example/api/v1.1/CheckIn/GetLastCheckinDetails/{0}";
        public static string RestUrlAppointment = "https://login.fieldmonitor.example/api/v1.1/Appointment/GetAppointmentById/{0}";

        /// <summary>
        /// ENUM CreditCardType
        /// </summary>
        public enum CreditCardType
        {
            /// <summary>
            /// Invalid is 0, the default value of any CreditCardType field.
            /// </summary>
            Invalid,
            Diners,
            AmericanExpress,
            Visa,
            MasterCard,
            Discover
        };
        /// <summary>
        /// ENUM FeeType
        /// </summary>
        public enum FeeType
        {
            /// <summary>
            /// FixedFee takes the next value, 2.
            /// </summary>
            Percentage = 1,
            FixedFee
        };
    }
}
