
/*
 * Shows an update-required page whose OK handler opens the iOS app URL, then flags
 * App.IsUpdateRequired.
 */
using Xamarin.Forms;

namespace SupervisionMobile.Pages
{
	public partial class MandatoryUpdate : ContentPage
	{
		public MandatoryUpdate()
		{
			InitializeComponent ();

			
			LblName.Text  = "Update Required";

		}

		protected void BtnOkClicked(object sender, System.EventArgs e)
		{
			try
			{
				Device.OpenUri(new System.Uri(Device.OnPlatform(App.IosAppUrl, "", "")));
				// Reached only when building the Uri and opening it did not throw.
				App.IsUpdateRequired = true;
			}
			catch (System.Exception)
			{
				
			}

		}

	}
}
