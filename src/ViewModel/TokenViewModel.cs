/*
 * Name and token pair.
 */
namespace SupervisionMobile.ViewModel
{
    public class TokenViewModel
    {
        public string name { get; set; }
        public string token { get; set; }
    }
}
