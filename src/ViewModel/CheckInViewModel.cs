/*
 * Flat record of one check-in, combining location, answers to the check-in questions, media file
 * names, home, office and employer addresses, and payment details.
 */
namespace SupervisionMobile.ViewModel
{
    public class CheckInViewModel
    {
        public string title { get; set; }

        /// <summary>
        /// The coordinates are carried as text, not as numbers.
        /// </summary>
        public string Gpslongitude { get; set; }

        public string Gpslatitude { get; set; }

        public string description { get; set; }

        public int AppointmentID { get; set; }

        /// <summary>
        /// These nullable flags can stay null, which is distinct from false, when a value is not
        /// set.
        /// </summary>
        public bool? HasAppointmentWithOfficer { get; set; }

        public bool? HasArrested { get; set; }

        public string CheckInAudioRecordingPath { get; set; }

        public int CheckInId { get; set; }

        public string CheckInPictureName { get; set; }

        public string CompanyName { get; set; }

        public bool? HasAddressChanged { get; set; }

        public bool? HasJobChanged { get; set; }

        public string HomeAddress1 { get; set; }

        public string HomeAddress2 { get; set; }

        public string HomeCity { get; set; }

        public string HomePhone { get; set; }

        public string HomeState { get; set; }

        public string HomeZip { get; set; }

        public string OfficeAddress1 { get; set; }

        public string OfficeAddress2 { get; set; }

        public string OfficeCity { get; set; }

        public string OfficePhone { get; set; }

        public string OfficeState { get; set; }

        public string OfficeZip { get; set; }

        public bool? HasPayment { get; set; }

        /// <summary>
        /// Nullable, so an amount can be absent rather than 0.
        /// </summary>
        public decimal? PaymentAmount { get; set; }

        public string PaymentSource { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// Held as a string, so its format is whatever the sender writes.
        /// </summary>
        public string CheckInDate { get; set; }

        public bool? HasSpecialCondition { get; set; }

        public string Notes { get; set; }

        public string EmployerName { get; set; }

        public string EmployerAddress1 { get; set; }

        public string EmployerAddress2 { get; set; }

        public string EmployerCity { get; set; }

        public string EmployerState { get; set; }

        public string EmployerZip { get; set; }
        public bool IsAndroid { get; set; }
    }
}
