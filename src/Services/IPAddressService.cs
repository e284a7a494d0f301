/*
 * Returns the IP address reported by the platform IIPAddressManager implementation, looked up at
 * each call.
 */
using SupervisionMobile.IServices;
using Xamarin.Forms;

namespace SupervisionMobile.Services
{
    public class IPAddressService
    {
        public string GetIPAddress()
        {
            return DependencyService.Get<IIPAddressManager>().GetIPAddress();
        }
    }
}
