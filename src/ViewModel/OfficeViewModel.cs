/*
 * Empty class with no members; instances carry no data.
 */
namespace SupervisionMobile.ViewModel
{
    public class OfficeViewModel
    {
    }
}
