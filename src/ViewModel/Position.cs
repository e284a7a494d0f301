/*
 * Geographic fix with a timestamp and optional altitude, accuracy, heading and speed.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class Position
    {
        public Position()
        {
        }

        /// <summary>
        /// Copies all eight properties from another Position; a null argument throws
        /// ArgumentNullException.
        /// </summary>
        public Position(Position position)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            this.Timestamp = position.Timestamp;
            this.Latitude = position.Latitude;
            this.Longitude = position.Longitude;
            this.Altitude = position.Altitude;
            this.AltitudeAccuracy = position.AltitudeAccuracy;
            this.Accuracy = position.Accuracy;
            this.Heading = position.Heading;
            this.Speed = position.Speed;
        }

        public DateTimeOffset Timestamp { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// The nullable readings stay null when not supplied, whereas Latitude and Longitude
        /// default to 0.
        /// </summary>
        public double? Altitude { get; set; }

        public double? Accuracy { get; set; }

        public double? AltitudeAccuracy { get; set; }

        public double? Heading { get; set; }

        public double? Speed { get; set; }
    }
}
