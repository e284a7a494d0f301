/*
 * Forwards a photo upload to the platform IPhotoProvider and returns its task unchanged;
 * AudioRecord stores the string result as the photo name.
 */
using System.Threading.Tasks;
using SupervisionMobile.IServices;
using Xamarin.Forms;

namespace SupervisionMobile.Services
{
    public class PhotoService
    {
        public Task<string> UploadPhoto(int userId, byte[] imageBytes)
        {
            return DependencyService.Get<IPhotoProvider>().UploadPhoto(userId, imageBytes);
        }
    }
}
