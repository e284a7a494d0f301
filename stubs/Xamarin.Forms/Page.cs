// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): pages and the modal stack.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public string Title { get; set; }
        public Thickness Padding { get; set; }

        /// <summary>
        /// Writes one line and completes at once; in Xamarin.Forms the task completes only after
        /// the user dismisses the shown dialog.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            DeviceOutput.Write($"ALERT {title} | {message} | {cancel}");
            return Task.CompletedTask;
        }

        public void SendAppearing() => OnAppearing();

        public void SendDisappearing() => OnDisappearing();

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;

        public View Content { get => content; set => content = Adopt(value); }
        public override IEnumerable<Element> LogicalChildren => Of(content);
    }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }

        Task PushModalAsync(Page page);

        Task<Page> PopModalAsync();

        void RemovePage(Page page);
    }

    sealed class ModalNavigation : INavigation
    {
        readonly Application application;
        readonly List<Page> modal = new List<Page>(), pages = new List<Page>();

        public ModalNavigation(Application application) => this.application = application;

        public IReadOnlyList<Page> ModalStack => modal.AsReadOnly();
        public IReadOnlyList<Page> NavigationStack => pages.AsReadOnly();
        Page Top => modal.Count > 0 ? modal[modal.Count - 1] : application.MainPage;

        public Task PushModalAsync(Page page)
        {
            var old = Top;
            modal.Add(page);
            old?.SendDisappearing();
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            var page = modal.Count > 0 ? modal[modal.Count - 1] : null;
            if (page != null)
            {
                modal.RemoveAt(modal.Count - 1);
                page.SendDisappearing();
                Top?.SendAppearing();
            }
            return Task.FromResult(page);
        }

        public void RemovePage(Page page) => pages.Remove(page);
    }
}
