/*
 * Credentials and device identity sent at login.
 */
namespace SupervisionMobile.ViewModel
{
    public class LoginViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
    }
}
