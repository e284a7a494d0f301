/*
 * Checks sign-in validation, the welcome and terms pages, the per-company feature switches on
 * Home, sign-out, and repeated calls on the API classes, all against the seeded back end.
 */
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
using Xunit;

namespace SupervisionMobile.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignInChecksFieldsAndPasswordThenSignsOutAndInAgain()
        {
            using var backEnd = new Harness();
            var phone = Harness.Phone();
            phone.Do("type TxtUserName jdoe");
            // An empty password marks the field as required and stays on Login.
            var screen = phone.Do("tap LOGIN");
            Assert.Contains("Label LblPassword: *", screen);
            Assert.StartsWith("== Login", screen);

            phone.Do("type TxtPassword wrong");
            Assert.Contains("Label LblValidation: Invalid username or password", phone.Do("tap LOGIN"));

            phone.Do("type TxtPassword Pass@123");
            screen = phone.Do("tap LOGIN");
            Assert.StartsWith("== WelcomePage", screen);
            Assert.Contains("Welcome John", screen);
            // A successful sign-in is logged to the back end as an EventLog row with this text.
            Assert.Contains("STORED EventLog", Harness.Printed);
            Assert.Contains("Login Page - Login Clicked", Harness.Printed);

            phone.Do("tap Next");
            phone.Do("tap Next");
            // Logout clears Application.Current.Properties, which holds the token read by the last
            // test, and shows Login again.
            screen = phone.Do("tap Logout");
            Assert.StartsWith("== Login", screen);
            Assert.Empty(Xamarin.Forms.Application.Current.Properties);

            phone.Do("type TxtUserName jdoe");
            phone.Do("type TxtPassword Pass@123");
            Assert.StartsWith("== WelcomePage", phone.Do("tap LOGIN"));
        }

        [Fact]
        public void WelcomeTermsAndHomeFollowTheCompanyAndTheAgreement()
        {
            using var backEnd = new Harness();
            var phone = Harness.SignIn();
            var screen = phone.Do("tap Next");
            Assert.StartsWith("== TermsAndCondition", screen);
            Assert.Contains("By using this app you agree", screen);
            Assert.Contains("SANDBOX", screen);
            Assert.Contains("Welcome John", phone.Do("tap Next"));
            Assert.StartsWith("== WelcomePage", phone.Do("tap Previous"));
            Assert.StartsWith("== Home", phone.Do("tap Next"));
            Assert.StartsWith("== ReportIn", phone.Do("tap ImgReportIn"));

            // This second user's company has both features off: each tile alerts, and Home stays
            // on screen.
            phone = Harness.AtHome("asmith", "Pass@456");
            Assert.StartsWith("== Home", phone.Screen());
            Assert.Contains("ALERT Feature disabled | This feature is currently disabled", phone.Do("tap ImgReportIn"));
            Assert.Contains("ALERT Feature disabled | Payment service is not available", phone.Do("tap ImgPayment"));
            Assert.StartsWith("== Home", phone.Screen());
        }

        [Fact]
        public void ApisCanBeCalledAgainOnOneInstance()
        {
            // Each API object is called twice in the loop, so a second call on the same instance
            // must return the same data; the token comes from the sign-in.
            using var backEnd = new Harness();
            Harness.SignIn();
            var token = Convert.ToString(Xamarin.Forms.Application.Current.Properties["token"]);
            var login = new LoginAPI();
            var company = new CompanyAPI();
            var paymentDue = new PaymentDueAPI();
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal("John", login.GetUserListByUserId(1, token).Result.FirstName);
                Assert.NotNull(company.GetCompanyDetails(1));
                // 250 is the seeded running balance of user 1.
                Assert.Equal(250m, paymentDue.GetPaymentDue(new PaymentDueViewModel { UserID = 1 }).Result.RunningBalance);
            }
        }
    }
}
