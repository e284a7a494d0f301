/*
 * User record with officer contact details, an active flag and a token.
 */
namespace SupervisionMobile.ViewModel
{
    public class UserValidatorViewModel
    {
        public string uid { get; set; }
        public string chavi { get; set; }
        public int appid { get; set; }
        public string AudioReadText { get; set; }
        public string OfficerName { get; set; }
        public string OfficerPhone { get; set; }
        public string OfficerEmail { get; set; }
        public bool Active { get; set; }
        public string token { get; set; }
    }
}
