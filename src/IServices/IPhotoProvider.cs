using System.Threading.Tasks;

namespace SupervisionMobile.IServices
{
    public interface IPhotoProvider
    {
        Task<string> UploadPhoto(int userid, byte[] imageBytes);
    }
}
