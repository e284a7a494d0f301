namespace SupervisionMobile.IServices
{
    public interface IEmailClient
    {
        void LaunchEmailClient(string toAddress);
    }
}
