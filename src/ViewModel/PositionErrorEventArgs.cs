/*
 * Event data holding a GeolocationError; unlike GeolocationException, it does not check the value.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error)
        {
            this.Error = error;
        }
        public GeolocationError Error { get; private set; }
    }
}
