/*
 * Declares an empty Xamarin.Forms view type with no members.
 */
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
    public class ScannerView : View
    {

    }
}
