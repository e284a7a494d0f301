namespace SupervisionMobile.IServices
{
    public interface IIPAddressManager
    {
        string GetIPAddress();
    }
}
