/*
 * Builds the sign-in screen in code, checks the two fields and turns them into a session that
 * later pages read from Application.Current.Properties. The constructor lays the form over a
 * full-size relative layout. Unless the page follows a logout, it also starts a location lookup
 * whose callback stores a CheckInViewModel under "checkin". LoginClicked logs the tap and calls
 * the login API. It then fetches the user and payment-due data, saves them with the token under
 * several property keys and opens WelcomePage. Any exception during login is logged as an error
 * event and shown as a generic server alert.
 */
using SupervisionMobile.API;
using SupervisionMobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SupervisionMobile.Pages
{
    public class Login : ContentPage
    {

        /// <summary>
        /// LblUserName and LblPassword show "*" under an empty field, and LoginClicked reads those
        /// markers back to decide whether to stop.
        /// </summary>
        Label LblUserName;
        Label LblPassword;

        Entry TxtUserName;
        Entry TxtPassword;

        /// <summary>
        /// Shows the rejected-credentials message and is cleared at the start of every login
        /// attempt.
        /// </summary>
        Label LblValidation;
        /// <summary>
        /// Assigned only inside the location callback, which replaces it with a new object holding
        /// the reported coordinates.
        /// </summary>
        CheckInViewModel checkin;

        Label LblTitle1;
        Label LblTitle2;
        EventLogAPI eventLogApi = new EventLogAPI();
        /// <summary>
        /// Becomes true once a location has arrived; the constructor checks it before asking the
        /// location service for a position.
        /// </summary>
        public bool LocationObtained { get; set; }
        /// <summary>
        /// Passing isLogout as true skips the Android scanner view and the location request.
        /// </summary>
        public Login(bool isLogout)
        {
            var layout = new RelativeLayout();

            layout.BackgroundColor = Color.FromHex("#ffffff");

            if (!isLogout)
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    // Added before the form, so on Android the scanner view fills the page
                    // underneath the stack layout.
                    layout.Children.Add(new ScannerView(),
                    xConstraint: null,
                    yConstraint: null,
                    widthConstraint: Constraint.RelativeToParent((parent) => { return parent.Width; }),
                    heightConstraint: Constraint.RelativeToParent((parent) => { return parent.Height; }));
                }
                
            }

            LblTitle1 = new Label { Text = "Community", FontSize = 27, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand };
            LblTitle1.TextColor = Color.FromHex("#102f66");
            LblTitle2 = new Label { Text = "Supervision", FontSize = 27, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand };

            LblTitle2.TextColor = Color.FromHex("#102f66");

            var loginButton = new Button { WidthRequest = 180, Text = "LOGIN", BackgroundColor = Color.FromHex("#DE1E32"), HorizontalOptions = LayoutOptions.Center, TextColor = Color.White };
            LblValidation = new Label { StyleId = "LblValidation", TextColor = Color.Red };

            TxtUserName = new Entry { WidthRequest = 180, StyleId = "TxtUserName", BackgroundColor = Color.FromHex("#BAE4EA"), HorizontalOptions = LayoutOptions.Center, Placeholder = "UserName", FontSize = 18, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.FromHex("#555555") };
            LblUserName = new Label { StyleId = "LblUserName", TextColor = Color.Red };

            TxtPassword = new Entry { WidthRequest = 180, StyleId = "TxtPassword", BackgroundColor = Color.FromHex("#BAE4EA"), HorizontalOptions = LayoutOptions.Center, Placeholder = "Password", FontSize = 18, IsPassword = true, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.FromHex("#555555") };
            LblPassword = new Label { StyleId = "LblPassword", TextColor = Color.Red };

            loginButton.Clicked += LoginClicked;

            // The 70-unit top padding sets the logo and titles below the top edge; spacing 2 keeps
            // the fields and their "*" labels close together.
            var stackLayout = new StackLayout { Padding = new Thickness(20, 70, 20, 0), HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.FromHex("#ffffff"), VerticalOptions = LayoutOptions.CenterAndExpand, Spacing = 2 };

            stackLayout.Children.Add(new Image { Source = "launch_icon.png", HorizontalOptions = LayoutOptions.Center });
            stackLayout.Children.Add(LblTitle1);
            stackLayout.Children.Add(LblTitle2);
            stackLayout.Children.Add(LblValidation);
            stackLayout.Children.Add(TxtUserName);
            stackLayout.Children.Add(LblUserName);
            stackLayout.Children.Add(TxtPassword);
            stackLayout.Children.Add(LblPassword);
            stackLayout.Children.Add(loginButton);
           
            // EndAndExpand pushes this image to the bottom of the stack, below the login button.
            stackLayout.Children.Add(new Image { Source = "Logo_Powered_by.png", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.EndAndExpand, WidthRequest = 210, HeightRequest = 70 });

            layout.Children.Add(stackLayout,
                    xConstraint: null,
                    yConstraint: null,
                    widthConstraint: Constraint.RelativeToParent((parent) => { return parent.Width; }),
                    heightConstraint: Constraint.RelativeToParent((parent) => { return parent.Height; }));

            this.Content = layout;

            if (!isLogout)
            {

                try
                {
                    if (LocationObtained != true)
                    {
                        var location = DependencyService.Get<IServices.IMyLocation>();
                        // When the platform service reports a position, this handler stores
                        // latitude and longitude as strings and puts the model under "checkin".
                        // Later check-in pages such as SpecialCondition read the location from
                        // that key. The save isn't awaited, so the constructor doesn't wait on it.
                        location.locationObtained += (sender, e) =>
                        {
                            checkin = new CheckInViewModel
                            {
                                Gpslatitude = e.lat.ToString(),
                                Gpslongitude = e.lng.ToString()
                            };

                            LocationObtained = true;
                            Application.Current.Properties["checkin"] = checkin;
                            Application.Current.SavePropertiesAsync();
                        };
                        // The handler is attached before this call, so a result raised during the
                        // call still reaches it.
                        location.ObtainMyLocation(LocationObtained);
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the location setup is only shown as an alert; the login form
                    // stays usable.
                    DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }

        protected async void LoginClicked(object sender, EventArgs args)
        {
            try
            {
                // Logged with user id 0 because nobody is signed in yet at this point.
                var eventLogItem = CommonMethod.GetEventLogDetails("Login Page - Login Clicked", "Event", 0);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);

                LblValidation.Text = "";
                // Both markers are set before the check, so every empty field is flagged at once;
                // whitespace-only input counts as empty.
                LblUserName.Text = string.IsNullOrWhiteSpace(TxtUserName.Text) ? "*" : "";
                LblPassword.Text = string.IsNullOrWhiteSpace(TxtPassword.Text) ? "*" : "";
                if (LblUserName.Text == "*" || LblPassword.Text == "*")
                {
                    return;
                }

                LoginAPI loginApi = new LoginAPI();
                // Only the user name is trimmed; the password is sent exactly as typed, along with
                // the device id and platform name.
                UserValidatorViewModel userValidator = await loginApi.Login(new LoginViewModel
                {
                    UserName = TxtUserName.Text.Trim(),
                    Password = TxtPassword.Text,
                    DeviceId = App.AndroidDeviceId,
                    DeviceType = Device.OS.ToString()
                });
                // A null result is treated as bad credentials: the message is shown and no
                // property is written.
                if (userValidator == null)
                {
                    LblValidation.Text = "Invalid username or password";
                    return;
                }

                // The uid becomes an int that is used both to look up the user and as "userid",
                // which later pages convert back with Convert.ToInt32 for event logging.
                int userId = Convert.ToInt32(userValidator.uid);
                UserViewModel user = await loginApi.GetUserListByUserId(userId, userValidator.token);
                Application.Current.Properties["token"] = userValidator.token;
                Application.Current.Properties["userid"] = userId;
                Application.Current.Properties["fname"] = user.FirstName;
                Application.Current.Properties["userdetails"] = user;
                Application.Current.Properties["uservalidator"] = userValidator;

                PaymentDueAPI paymentDueApi = new PaymentDueAPI();
                // Payment-due data is requested with AmountEntered 0 and stored whole under
                // "paymentduedetails".
                Application.Current.Properties["paymentduedetails"] = await paymentDueApi.GetPaymentDue(new PaymentDueViewModel { UserID = userId, AmountEntered = 0 });
                // Properties are persisted once, after every value is set, and only then is
                // WelcomePage pushed modally.
                await Application.Current.SavePropertiesAsync();

                await Navigation.PushModalAsync(new WelcomePage());
            }
            catch (Exception ex)
            {
                // Any failure in the sequence, including the lookups after a successful login, is
                // logged with user id 0 and reported as a generic server error.
                var eventLogItem = CommonMethod.GetEventLogDetails("Login Page - Login Clicked", "Error", 0, ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(eventLogItem);
                await DisplayAlert("Error !", "An error occurred on the server, please try again", "OK");
            }
        }
    }
}
