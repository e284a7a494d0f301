namespace SupervisionMobile.IServices
{
    public interface IDialer
    {
        bool Dial(string number);
    }
}
