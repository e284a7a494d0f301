/*
 * Hides the on-screen keyboard through the platform IKeyboard implementation registered with
 * DependencyService.
 */
using SupervisionMobile.IServices;
using Xamarin.Forms;

namespace SupervisionMobile.Services
{
    public class KeyboardService
    {
        public void HideKeyboard()
        {
            DependencyService.Get<IKeyboard>().HideKeyboard();
        }
    }
}
