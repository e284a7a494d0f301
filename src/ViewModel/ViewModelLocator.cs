/*
 * Shared singleton holding one PaymentDueViewModel, created once and replaceable through its
 * setter.
 */
namespace SupervisionMobile.ViewModel
{
    public class ViewModelLocator
    {
        public static ViewModelLocator Instance { get; } = new ViewModelLocator();

        public PaymentDueViewModel PaymentDueViewModel { get; set; } = new PaymentDueViewModel();
    }
}
