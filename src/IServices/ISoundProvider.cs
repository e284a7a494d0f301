using System.Threading.Tasks;

namespace SupervisionMobile.IServices
{
    public interface ISoundProvider
    {
        void StartAudioRecording();

        Task<string> StopAudioRecording(int userid);
    }
}
