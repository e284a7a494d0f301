namespace SupervisionMobile.IServices
{
    public interface IKeyboard
    {
        void HideKeyboard();
    }
}
