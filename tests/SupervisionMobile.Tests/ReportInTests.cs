/*
 * Walks the report-in flow. The five yes/no answers on ReportIn decide which of the address,
 * special-condition, previous-payment, officer and recording pages follow, and each page checks
 * its own input. The final Submit sends one check-in, which the back end prints as a STORED
 * CheckIn line.
 */
using Xunit;

namespace SupervisionMobile.Tests
{
    public class ReportInTests
    {
        [Fact]
        public void WholeReportInReachesTheBackEnd()
        {
            using var backEnd = new Harness();
            var phone = Harness.AtHome();
            phone.Do("tap ImgReportIn");
            foreach (var tap in new[] { "Yes1", "Yes2", "No3", "Yes4", "Yes5" })
            {
                phone.Do("tap " + tap);
            }
            var screen = phone.Do("tap Continue");
            Assert.StartsWith("== Address", screen);
            // The address page starts filled with the seeded home address.
            Assert.Contains("Entry TxtAddress1: 42 Elm Street", screen);

            // An empty zip keeps Next on the page and marks the zip as required.
            phone.Do("type TxtZip ");
            Assert.Contains("Label LblZip: *", phone.Do("tap Next"));
            phone.Do("type TxtZip 62704");
            phone.Do("type TxtAddress1 77 New Street");
            Assert.StartsWith("== SpecialCondition", phone.Do("tap Next"));
            Assert.Contains("Please enter some notes", phone.Do("tap Next"));
            phone.Do("type TxtNotes Curfew kept every night");
            screen = phone.Do("tap Next");
            Assert.StartsWith("== OfficerInfo", screen);
            Assert.Contains("Maria Lopez", screen);
            screen = phone.Do("tap Next");
            Assert.StartsWith("== AudioRecord", screen);
            Assert.Contains("My name is John Doe", screen);

            // Submit without a recording alerts and sends nothing, as the missing STORED CheckIn
            // line shows.
            Assert.Contains("Please record your voice before submitting", phone.Do("tap Submit"));
            Assert.DoesNotContain("STORED CheckIn", Harness.Printed);

            // Two Previous steps from AudioRecord reach PreviousPayment, which the forward path
            // skipped; the 25 entered there becomes PaymentAmount 25 in the check-in.
            phone.Do("tap Previous");
            Assert.StartsWith("== PreviousPayment", phone.Do("tap Previous"));
            phone.Do("type TxtPayment 25");
            Assert.StartsWith("== OfficerInfo", phone.Do("tap Next"));
            phone.Do("tap Next");
            phone.Do("tap Start");
            Assert.Contains("RECORDING stopped: ", phone.Do("tap Stop"));
            screen = phone.Do("tap Submit");
            Assert.Contains("ALERT Success", screen);
            Assert.Contains("== Home", screen);

            // Single requires exactly one CheckIn line, so a second stored check-in would also
            // fail the test.
            var checkIn = Harness.Printed.Split('\n').Single(l => l.StartsWith("STORED CheckIn"));
            // Gpslatitude 40.5 is the location Harness.Phone gives the handset; Recording.wav and
            // Photo.jpg are the file names the check-in carries.
            foreach (var part in new[] { "\"HasAddressChanged\":true", "\"HasSpecialCondition\":true", "\"HasPayment\":true",
                "\"HasAppointmentWithOfficer\":true", "\"HomeAddress1\":\"77 New Street\"", "\"Notes\":\"Curfew kept every night\"",
                "\"PaymentAmount\":25", "\"Gpslatitude\":\"40.5\"", "Recording.wav", "Photo.jpg" })
            {
                Assert.Contains(part, checkIn);
            }
        }

        [Fact]
        public void QuestionsAreCheckedAndRouteThePages()
        {
            using var backEnd = new Harness();
            var phone = Harness.AtHome();
            phone.Do("tap ImgReportIn");
            phone.Do("tap No1");
            // With only question 1 answered, Continue stays on ReportIn and flags question 2 but
            // not question 1.
            var screen = phone.Do("tap Continue");
            Assert.StartsWith("== ReportIn", screen);
            Assert.Contains("Label LblQues2Error: Please select yes or no", screen);
            Assert.DoesNotContain("LblQues1Error: Please", screen);
            Assert.Contains("Please contact your officer immediately", phone.Do("tap Yes3"));

            foreach (var tap in new[] { "No2", "No3", "No4", "Yes5" })
            {
                phone.Do("tap " + tap);
            }
            // Answering no to every question except question 5 leads straight to OfficerInfo, and
            // Previous from there returns to ReportIn.
            Assert.StartsWith("== OfficerInfo", phone.Do("tap Continue"));
            Assert.StartsWith("== ReportIn", phone.Do("tap Previous"));

            // With question 5 also answered no, Continue skips to AudioRecord.
            phone.Do("tap No5");
            Assert.StartsWith("== AudioRecord", phone.Do("tap Continue"));
            Assert.StartsWith("== ReportIn", phone.Do("tap Previous"));
        }

        [Fact]
        public void BackEndDownOnAddressAlerts()
        {
            using var backEnd = new Harness();
            var phone = Harness.AtHome();
            phone.Do("tap ImgReportIn");
            foreach (var tap in new[] { "Yes1", "No2", "No3", "No4", "No5" })
            {
                phone.Do("tap " + tap);
            }
            // The back end is stopped after the answers, so the call made on Continue fails and
            // the server error alert is shown.
            backEnd.Dispose();
            Assert.Contains("ALERT Error ! | An error occurred on the server", phone.Do("tap Continue"));
        }
    }
}
