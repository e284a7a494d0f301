/*
 * Thin wrapper that returns the identifier from the platform IDevice implementation.
 */
using SupervisionMobile.IServices;
using Xamarin.Forms;

namespace SupervisionMobile.Services
{
    public class DeviceService
    {
        public string GetIdentifier()
        {
            return DependencyService.Get<IDevice>().GetIdentifier();
        }
    }
}
