namespace SupervisionMobile.IServices
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
