/*
 * Checks what happens when the phone starts: the login page for a current version; the update
 * alerts and store links when the seeded Android or iOS version is raised above the app's; the
 * server error when no back end runs; and which pages the back button pops, guards or quits from.
 */
using System.Globalization;
using Xunit;

namespace SupervisionMobile.Tests
{
    public class StartupTests
    {
        [Fact]
        public void CurrentVersionShowsLoginAndBackQuits()
        {
            using var backEnd = new Harness();
            var phone = Harness.Phone();
            var screen = phone.Screen();
            Assert.StartsWith("== Login", screen);
            foreach (var text in new[] { "Community", "Supervision", "placeholder UserName", "placeholder Password", "LOGIN" })
            {
                Assert.Contains(text, screen);
            }
            // A current version gives no alert at all at startup, and the location is reported.
            Assert.DoesNotContain("ALERT", string.Join("\n", phone.Output));
            Assert.Contains("LOCATION 40.5,-89.25", phone.Output);

            phone.Do("back");
            Assert.True(phone.Quit);
        }

        [Fact]
        public void AndroidBehindOpensTheStoreAndKeepsTheBackButtonOff()
        {
            // Raising the seed's AndroidVersion to 2.0 puts the app behind.
            using var backEnd = new Harness(seed => seed["App"]["AndroidVersion"] = 2.0);
            var phone = Harness.Phone();
            Assert.Contains(phone.Output, l => l.StartsWith("ALERT Update Available | "));
            Assert.Contains("OPEN https://play.google.com/store/apps/details?id=com.fieldmonitor.supervision", phone.Output);
            Assert.True(App.IsUpdateRequired);

            // While an update is required, back does not quit.
            phone.Do("back");
            Assert.False(phone.Quit);
        }

        [Fact]
        public void IosBehindShowsMandatoryUpdateWhoseOkOpensTheAppStore()
        {
            using var backEnd = new Harness(seed => seed["App"]["IosVersion"] = 2.0);
            // The phone starts under a culture with comma decimals and dot grouping, restored in
            // finally so later tests keep theirs; the update page must still appear.
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            var commaDecimals = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            commaDecimals.NumberFormat.NumberDecimalSeparator = ",";
            commaDecimals.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.DefaultThreadCurrentCulture = commaDecimals;
            Phone.Handset phone;
            try
            {
                phone = Harness.Phone(ios: true);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
            Assert.StartsWith("== MandatoryUpdate", phone.Screen());
            Assert.Contains("Update Required", phone.Screen());
            // Back does not leave the mandatory update page.
            Assert.StartsWith("== MandatoryUpdate", phone.Do("back"));

            var result = phone.Do("tap OK");
            Assert.Contains("OPEN https://apps.apple.com/app/field-monitor/id0000000000", result);
            Assert.True(App.IsUpdateRequired);
        }

        [Fact]
        public void BackEndDownAlertsWithoutCrashing()
        {
            // No server is started, so the startup call fails; the app alerts and still shows
            // Login.
            using var noBackEnd = new Harness(startServer: false);
            var phone = Harness.Phone();
            Assert.Contains(phone.Output, l => l.StartsWith("ALERT Error ! | An error occurred on the server"));
            Assert.StartsWith("== Login", phone.Screen());
        }

        [Fact]
        public void BackPopsPagesButNotTheGuardedOnes()
        {
            using var backEnd = new Harness();
            var phone = Harness.SignIn();
            Assert.StartsWith("== WelcomePage", phone.Screen());
            // Back from WelcomePage pops to Login and does not quit.
            Assert.StartsWith("== Login", phone.Do("back"));
            Assert.False(phone.Quit);

            phone = Harness.AtHome();
            phone.Do("tap ImgReportIn");
            // ReportIn is guarded: back leaves it in place.
            Assert.StartsWith("== ReportIn", phone.Do("back"));
            phone.Do("tap Previous");
            // After logout, back on Login quits.
            Assert.StartsWith("== Login", phone.Do("tap Logout"));
            phone.Do("back");
            Assert.True(phone.Quit);
        }
    }
}
