using Xamarin.Forms;

namespace SupervisionMobile.IServices
{
    public interface IMap
    {
        void LaunchMap(string address);
    }
}
