namespace SupervisionMobile.IServices
{
    public interface IGAService
    {
        void Track_App_Page(string pageNameToTrack);
        void Track_App_Event(string eventToTrack);
        void Track_App_Exception(string exceptionMessageToTrack);
    }
}
