/*
 * Exception that carries a GeolocationError and rejects values that are not defined in that enum.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error)
            : base("A geolocation error occured: " + error)
        {
            // The base message is built before this check, because the base constructor runs
            // first; a value cast from an int that names no member then throws ArgumentException
            // instead.
            if (!Enum.IsDefined(typeof(GeolocationError), error))
            {
                throw new ArgumentException("error is not a valid GelocationError member", "error");
            }
            this.Error = error;
        }

        public GeolocationException(GeolocationError error, Exception innerException)
            : base("A geolocation error occured: " + error, innerException)
        {
            if (!Enum.IsDefined(typeof(GeolocationError), error))
            {
                throw new ArgumentException("error is not a valid GelocationError member", "error");
            }
            this.Error = error;
        }

        public GeolocationError Error { get; private set; }
    }
}
