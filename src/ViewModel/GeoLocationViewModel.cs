/*
 * Location status and coordinates, all held as strings.
 */
namespace SupervisionMobile.ViewModel
{
    public class GeoLocationViewModel
    {
        public string PositionStatus { get; set; }
        public string PositionLatitude { get; set; }
        public string PositionLongitude { get; set; }
    }
}
