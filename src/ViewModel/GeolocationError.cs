using Xamarin.Forms;
using Newtonsoft.Json;
using SupervisionMobile.IServices;

namespace SupervisionMobile.ViewModel
{
    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }

}
