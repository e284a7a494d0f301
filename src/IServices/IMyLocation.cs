using System;


namespace SupervisionMobile.IServices
{
    public interface IMyLocation
    {
        void ObtainMyLocation(bool locationAlreadyObtained);
        event EventHandler<ILocationEventArgs> locationObtained;
    }
}
