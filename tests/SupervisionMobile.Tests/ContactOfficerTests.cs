/*
 * Checks the officer popup reached from Home: it names the officer, tapping its phone and email
 * labels yields dial and mail actions, and Close returns to Home with its three tiles intact.
 */
using Xunit;

namespace SupervisionMobile.Tests
{
    public class ContactOfficerTests
    {
        [Fact]
        public void OfficerIsShownDialledAndMailed()
        {
            // The back end must stay up for the whole test, because AtHome signs in against it.
            using var backEnd = new Harness();
            var phone = Harness.AtHome();
            var screen = phone.Do("tap ImgOfficer");
            Assert.StartsWith("== ContactOfficerPopup", screen);
            Assert.Contains("Label LblOfficerName: Maria Lopez", screen);

            Assert.Contains("DIAL (555) 010-4400", phone.Do("tap LblOfficerPhone"));
            Assert.Contains("EMAIL maria.lopez@fieldmonitor.example", phone.Do("tap LblOfficerEmail"));
            screen = phone.Do("tap Close");
            Assert.StartsWith("== Home", screen);
            Assert.Contains("Image ImgReportIn: ReportIn.png", screen);
            Assert.Contains("Image ImgPayment: Payment.png", screen);
            Assert.Contains("Image ImgOfficer: Officer.png", screen);
        }
    }
}
