/*
 * Sets up the Xamarin.Forms application. The constructor makes a Login page the root and stores it
 * in MainPageApp, creates an empty shared event log and records the device IP address. On start
 * and on resume, CheckConfiguration reads the platform version from an embedded XML resource and
 * sends it to the configuration service. When the reply marks a mandatory update, Android users
 * are sent to the store and iOS users get a MandatoryUpdate page. DoBack and ExitIfLastPage work
 * as a pair: DoBack inspects the modal stack and caches its size and top page names, which
 * ExitIfLastPage then reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json;
using SupervisionMobile.API;
using SupervisionMobile.IServices;
using SupervisionMobile.Models;
using SupervisionMobile.Pages;
using SupervisionMobile.Services;
using SupervisionMobile.ViewModel;
using Xamarin.Forms;

namespace SupervisionMobile
{
    public partial class App : Application
    {
        /// <summary>
        /// Values read from the embedded config.xml by GetConfigurations; AppNameAndroid and
        /// AppNameIos receive the PackageNameAndroid and PackageNameIOS elements.
        /// </summary>
        public class Configuration
        {
            /// <summary>
            /// Kept as text; CheckConfiguration parses it as a decimal with the invariant culture.
            /// </summary>
            public string VersionAndroid { get; set; }
            public string VersioniOS { get; set; }
            public string AppNameAndroid { get; set; }
            public string AppNameIos { get; set; }
        }

        IMyLocation loc;

        /// <summary>
        /// Sends the log entries built in the catch blocks of OnStart and OnResume.
        /// </summary>
        EventLogAPI eventLogApi = new EventLogAPI();

        /// <summary>
        /// The root page set in the constructor; DoBack reads its modal stack.
        /// </summary>
        public static Page MainPageApp { get; set; }
        public static Type Type { get; set; }
        public static byte[] ImageIos { get; set; }
        public static byte[] BlankSound { get; set; }
        public static bool IsImageCaptured { get; set; }
        public static string IosDeviceToken { get; set; }
        public static string PhotoName { get; set; }
        public static string AndroidDevicetoken { get; set; }
        public static string AndroidDeviceId { get; set; }
        /// <summary>
        /// CheckConfiguration sets this after the mandatory-update alert on Android; while it is
        /// true, DoBack and ExitIfLastPage both return false.
        /// </summary>
        public static bool IsUpdateRequired { get; set; }
        /// <summary>
        /// The raw version text from config.xml for the current platform, filled by
        /// CheckConfiguration.
        /// </summary>
        public static string UserAppVersionNo { get; set; }
        /// <summary>
        /// Read once in the constructor and copied onto the event log entries that CommonMethod
        /// builds.
        /// </summary>
        public static string IpAddress { get; set; }
        /// <summary>
        /// LastPageName, SecondLastPageName and StackCount are snapshots written by the DoBack
        /// getter and read by ExitIfLastPage; they change only when DoBack is read.
        /// </summary>
        public static string LastPageName { get; set; }
        public static string SecondLastPageName { get; set; }
        public static int StackCount { get; set; }

        public static string Latitude { get; set; }
        public static string Longitude { get; set; }
        /// <summary>
        /// Set on iOS when a mandatory update is reported, together with IosAppUrl, before the
        /// MandatoryUpdate page is pushed.
        /// </summary>
        public static bool IsUpdateMandatory { get; set; }

        /// <summary>
        /// Shared in-memory log, created in the constructor and replaced by
        /// CommonMethod.DestroyAllEvents.
        /// </summary>
        public static List<EventLogViewModel> EventLogList { get; set; }

        public static string IosAppUrl { get; set; }

        /// <summary>
        /// Whether a back press may navigate back from the current modal page.
        /// </summary>
        public static bool DoBack
        {
            // Example: with a modal stack of [WelcomePage, Payment] this caches StackCount 2,
            // LastPageName "Payment" and SecondLastPageName "WelcomePage", and returns false; with
            // an empty stack it caches 0 and returns true.
            get
            {
                //Do not allow back if new version is required
                if (!(IsUpdateRequired))
                {
                    if (MainPageApp != null)
                    {
                        // ExitIfLastPage decides on these cached values, so they must be refreshed
                        // here before it is read.
                        StackCount = MainPageApp.Navigation.ModalStack.Count;
                        if (MainPageApp.Navigation.ModalStack.Count > 0)
                        {
                            LastPageName = MainPageApp.Navigation.ModalStack.Last().GetType().Name;
                            // Cleared first so that a one-page stack does not keep a name left
                            // over from an earlier, deeper stack.
                            SecondLastPageName = null;
                            if (MainPageApp.Navigation.ModalStack.Count > 1)
                            {
                                SecondLastPageName = MainPageApp.Navigation.ModalStack[MainPageApp.Navigation.ModalStack.Count - 2].GetType().Name;
                            }
                            //Do not go back to Payment Response Page
                            if (MainPageApp.Navigation.ModalStack.Last().GetType().Name != "PaymentResponse" &&
                                MainPageApp.Navigation.ModalStack.Last().GetType().Name != "ContactOfficerPopup" &&
                                MainPageApp.Navigation.ModalStack.Last().GetType().Name != "ReportIn" &&
                                MainPageApp.Navigation.ModalStack.Last().GetType().Name != "Payment")
                            {
                                return true;
                            }
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    return false;
                }
                // Reached only when MainPageApp is null; back is then allowed.
                return true;
            }
        }

        /// <summary>
        /// Whether a back press should exit the app: the modal stack is empty, or Login is on top
        /// and the page below it is not WelcomePage.
        /// </summary>
        public static bool ExitIfLastPage
        {
            // Example: after DoBack saw [Login] it cached SecondLastPageName as null, which
            // differs from "WelcomePage", so this returns true; for [WelcomePage, Login] it
            // returns false. If DoBack has never been read, StackCount is still 0 and this returns
            // true.
            get
            {
                //Do not Exit if new version is required
                if (!(IsUpdateRequired))
                {
                    if (MainPageApp != null)
                    {
                        if (StackCount == 0)
                        {
                            return true;
                        }
                        else if (LastPageName == "Login" && SecondLastPageName != "WelcomePage")
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// The getter is private, so outside code can only replace the handler and must call it
        /// through CallHardwareBackPressed.
        /// </summary>
        public static Func<Task<bool?>> HardwareBackPressed { private get; set; }

        /// <summary>
        /// Awaits the registered handler and passes on its result, null included; with no handler
        /// it returns true.
        /// </summary>
        public static async Task<bool?> CallHardwareBackPressed()
        {
            if (HardwareBackPressed != null)
                return await HardwareBackPressed();
            else
                return true;
        }
        /// <summary>
        /// EventLogList must exist before CommonMethod.AddEventToEventLog runs, because that method
        /// appends to it without creating it.
        /// </summary>
        public App()
        {
            InitializeComponent();
            // The root page of your application
            MainPage = new Login(false);
            MainPageApp = MainPage;
            Type = GetType();
            EventLogList = new List<EventLogViewModel>();

            IpAddress = GetIpAddress();
        }



        public static string GetIpAddress()
        {
            IPAddressService iPAddressService = new IPAddressService();
            var ipAddress = iPAddressService.GetIPAddress();
            return ipAddress;
        }

        /// <summary>
        /// Copies the whole stream into a byte array in chunks of 16 * 1024 = 16384 bytes until
        /// Read returns 0, so an empty stream yields an empty array. Reading starts at the stream's
        /// current position, and the stream is neither rewound nor disposed here.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Must run after MainPage is set, because both update paths show UI on it. Exceptions from
        /// the resource read, the parsing or the service call propagate to OnStart or OnResume,
        /// which log and report them.
        /// </summary>
        public async Task CheckConfiguration()
        {
            try
            {
                Configuration config = GetConfigurations();

                ConfigurationVm model = new ConfigurationVm();
                //To Check is this an android device
                if (Device.OS == TargetPlatform.Android)
                {
                    // The invariant culture makes a version such as "1.5" parse as 1.5 even on a
                    // device whose locale uses a comma as the decimal separator, instead of being
                    // misread.
                    model.UserAppVersionNo = Convert.ToDecimal(config.VersionAndroid, System.Globalization.CultureInfo.InvariantCulture);
                    UserAppVersionNo = config.VersionAndroid;
                    model.IsAndroid = true;
                }
                else
                {
                    model.UserAppVersionNo = Convert.ToDecimal(config.VersioniOS, System.Globalization.CultureInfo.InvariantCulture);
                    UserAppVersionNo = config.VersioniOS;
                    model.IsAndroid = false;
                }
                model.CompanyId = 1;
              

                AppConfigAPI appConfigAPI = new AppConfigAPI();
                var configResult = await appConfigAPI.GetConfigurationSettings(model);
                // Only a Result of 3 triggers any action; other positive values, and 0 or below,
                // fall through with no change.
                if (configResult.Result > 0)
                {
                    //1. Update Available. Do not allow to open app.
                    if (configResult.Result == 3)
                    {
                        if (Device.OS == TargetPlatform.Android)
                        {
                            // The store link opens and IsUpdateRequired is set only after the user
                            // dismisses the alert; from then on the back button can neither
                            // navigate nor exit.
                            await MainPage
                             .DisplayAlert("Update Available", "Field Monitor has a mandatory update, please continue to update the app", "OK")
                                 .ContinueWith(t =>
                                 {
                                     // Device.OnPlatform picks its second argument on Android, so
                                     // AndroidAppstoreUrl is the link opened here.
                                     Device.OpenUri(new Uri(Device.OnPlatform(configResult.IosAppstoreUrl,
                                                                                                 configResult.AndroidAppstoreUrl,
                                                                                                 "")));
                                     IsUpdateRequired = true;
                                 });
                        }
                        else
                        {
                            // iOS sets IsUpdateMandatory and IosAppUrl rather than
                            // IsUpdateRequired, then shows the MandatoryUpdate page modally.
                            IsUpdateMandatory = true;
                            IosAppUrl = configResult.IosAppstoreUrl;
                            await MainPage.Navigation.PushModalAsync(new MandatoryUpdate());
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace so that OnStart and OnResume can sort the
                // exception by type.
                throw;
            }
        }

        /// <summary>
        /// The device identifier is fetched only after CheckConfiguration completes, so any
        /// exception there leaves AndroidDeviceId unset. Each catch block logs through eventLogApi
        /// first and then tells the user.
        /// </summary>
        protected async override void OnStart()
        {
            try
            {
                await CheckConfiguration();

                var deviceInfo = new DeviceService();
                AndroidDeviceId = deviceInfo.GetIdentifier();
            }
            catch (AggregateException ex)
            {
                // An AggregateException is sorted by its first inner exception: a WebException
                // with ConnectFailure shows the offline message, any other WebException shows the
                // server-error message, and any other inner exception shows no alert.
                EventLogViewModel model = CommonMethod.GetEventLogDetails("App.cs", "Error", 0, ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(model);
                if (ex.InnerExceptions.Count > 0)
                {
                    if (ex.InnerException is WebException)
                    {
                        if (((WebException)ex.InnerException).Status == WebExceptionStatus.ConnectFailure)
                        {
                            await MainPage.DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                        }
                        else
                        {
                            await MainPage.DisplayAlert("Error !", "An error occurred on the server, please try again" + ex.ToString(), "OK");
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // A WebException thrown directly gets the same two messages, chosen by its Status.
                EventLogViewModel model = CommonMethod.GetEventLogDetails("App.cs", "Error", 0, ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(model);
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    await MainPage.DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                }
                else
                {
                    await MainPage.DisplayAlert("Error !", "An error occurred on the server, please try again" + ex.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                // Anything else is logged and reported as a server error, with the exception text
                // appended.
                EventLogViewModel model = CommonMethod.GetEventLogDetails("App.cs", "Error", 0, ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(model);
                await MainPage.DisplayAlert("Error !", "An error occurred on the server, please try again" + ex.ToString(), "OK");
            }
        }
        protected override void OnSleep()
        {

        }

        /// <summary>
        /// Repeats the update check each time the app comes back to the foreground, so a mandatory
        /// update reported after launch is still enforced. Unlike OnStart, it does not refresh
        /// AndroidDeviceId; the error handling is the same.
        /// </summary>
        protected async override void OnResume()
        {
            try
            {
                await CheckConfiguration();
            }
            catch (AggregateException ex)
            {
                EventLogViewModel model = CommonMethod.GetEventLogDetails("App.cs", "Error", 0, ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(model);
                if (ex.InnerExceptions.Count > 0)
                {
                    if (ex.InnerException is WebException)
                    {
                        if (((WebException)ex.InnerException).Status == WebExceptionStatus.ConnectFailure)
                        {
                            await MainPage.DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                        }
                        else
                        {
                            await MainPage.DisplayAlert("Error !", "An error occurred on the server, please try again" + ex.ToString(), "OK");
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                EventLogViewModel model = CommonMethod.GetEventLogDetails("App.cs", "Error", 0, ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(model);
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    await MainPage.DisplayAlert("Error !", "Looks like you are offline, internet connection is not available, please verify and try again", "OK");
                }
                else
                {
                    await MainPage.DisplayAlert("Error !", "An error occurred on the server, please try again" + ex.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                EventLogViewModel model = CommonMethod.GetEventLogDetails("App.cs", "Error", 0, ex);
                await eventLogApi.SaveEventToSolratorTicketingSystem(model);
                await MainPage.DisplayAlert("Error !", "An error occurred on the server, please try again" + ex.ToString(), "OK");
            }
        }

        /// <summary>
        /// The resource name is the namespace of the runtime type plus ".config.xml"; for App that
        /// is "SupervisionMobile.config.xml". The XML needs a config root with VersionAndroid,
        /// VersioniOS, PackageNameAndroid and PackageNameIOS children. A missing element makes
        /// Element return null, so the .Value access throws, and a missing resource gives a null
        /// stream that StreamReader rejects.
        /// </summary>
        public Configuration GetConfigurations()
        {
            var type = GetType();
            Assembly assm = type.GetTypeInfo().Assembly;
            string resourceID = type.Namespace + ".config.xml";
            using (var stream = assm.GetManifestResourceStream(resourceID))
            {
                using (var reader = new StreamReader(stream))
                {
                    // Parse the XML data using LINQ-to-XML
                    XDocument data = XDocument.Parse(reader.ReadToEnd());
                    var versionAndroid = data.Element("config").Element("VersionAndroid").Value;
                    var versioniOS = data.Element("config").Element("VersioniOS").Value;
                    var packageNameAndroid = data.Element("config").Element("PackageNameAndroid").Value;
                    var packageNameIOS = data.Element("config").Element("PackageNameIOS").Value;
                    return new Configuration
                    {
                        VersionAndroid = versionAndroid,
                        VersioniOS = versioniOS,
                        AppNameAndroid = packageNameAndroid,
                        AppNameIos = packageNameIOS
                    };
                }
            }

        }
    }
}
