// Stand-in for Xamarin.Forms: the application, its pages and the navigation stack.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        public static Application Current { get; private set; }

        public Application() => Current = this;

        public Page MainPage { get; set; }

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        /// <summary>
        /// This stub offers an entry only for OnStart; OnSleep and OnResume are not raised by it,
        /// unlike in Xamarin.Forms.
        /// </summary>
        internal void Start() => OnStart();
    }

    public class Page : VisualElement
    {
        internal NavigationPage Owner;
        internal readonly List<Page> Queued = new();

        public string Title { get; set; }
        public string Icon { get; set; }

        // Before the page sits in a NavigationPage, pushes wait and are replayed when it is added.
        public INavigation Navigation => new Navigator(this);

        public Task DisplayAlert(string title, string message, string cancel)
        {
            ConsolePhone.Current.Alert(title, message, null, cancel);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The returned task is already complete when handed back, whereas Xamarin.Forms completes
        /// it when the alert is dismissed.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => Task.FromResult(ConsolePhone.Current.Alert(title, message, accept, cancel));

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        internal void Appearing() => OnAppearing();
        internal void Disappearing() => OnDisappearing();
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        void RemovePage(Page page);
        void InsertPageBefore(Page page, Page before);
    }

    class Navigator : INavigation
    {
        readonly Page page;

        public Navigator(Page page) => this.page = page;

        public Task PushAsync(Page next)
        {
            if (page.Owner == null) page.Queued.Add(next);
            else page.Owner.Push(next);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => Task.FromResult(page.Owner?.Pop());

        public void RemovePage(Page removed) => page.Owner.Remove(removed);

        public void InsertPageBefore(Page inserted, Page before) => page.Owner.Insert(inserted, before);
    }

    public class NavigationPage : Page
    {
        readonly List<Page> stack = new();

        /// <summary>
        /// The root page's OnAppearing runs here, during construction, whereas Xamarin.Forms raises
        /// it when the page is shown.
        /// </summary>
        public NavigationPage(Page root) => Push(root);

        internal Page CurrentPage => stack[^1];

        internal void Push(Page page)
        {
            if (stack.Count > 0) CurrentPage.Disappearing();
            stack.Add(page);
            page.Owner = this;
            page.Appearing();
            var queued = page.Queued.ToList();
            page.Queued.Clear();
            queued.ForEach(Push);
        }

        // On the root page nothing happens.
        internal Page Pop()
        {
            if (stack.Count < 2) return null;
            var page = CurrentPage;
            stack.Remove(page);
            page.Disappearing();
            CurrentPage.Appearing();
            return page;
        }

        internal void Remove(Page page)
        {
            if (page == CurrentPage) Pop();
            else stack.Remove(page);
        }

        internal void Insert(Page page, Page before)
        {
            stack.Insert(stack.IndexOf(before), page);
            page.Owner = this;
        }

        internal override IEnumerable<Element> Kids => stack;
    }

    public class MasterDetailPage : Page
    {
        public Page Master { get; set; }
        public Page Detail { get; set; }
        public bool IsPresented { get; set; }

        internal override IEnumerable<Element> Kids => new[] { Master, Detail };
    }

    public class ContentPage : Page
    {
        public View Content { get; set; }

        internal override IEnumerable<Element> Kids => new[] { Content };
    }

    public class CarouselPage : Page
    {
        public IList<ContentPage> Children { get; } = new List<ContentPage>();

        internal override IEnumerable<Element> Kids => Children;
    }
}
