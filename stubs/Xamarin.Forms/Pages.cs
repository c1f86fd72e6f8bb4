// Stand-in for Xamarin.Forms: the application, pages and navigation (the app's modal stack and a NavigationPage's stack).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        internal readonly List<Page> ModalStack = new List<Page>();
        Page mainPage;

        public Application() => Current = this;

        public static Application Current { get; set; }

        public Page MainPage
        {
            get => mainPage;
            set => mainPage = Replace(mainPage, value);
        }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PushModalAsync(Page page);
    }

    sealed class NavigationProxy : INavigation
    {
        readonly Page owner;

        internal NavigationProxy(Page owner) => this.owner = owner;

        NavigationPage Stack
        {
            get
            {
                for (Element e = owner; e != null; e = e.Parent)
                    if (e is NavigationPage navigationPage)
                        return navigationPage;
                throw new InvalidOperationException("PushAsync is not supported globally, please use a NavigationPage.");
            }
        }

        public Task PushAsync(Page page) => Stack.PushAsync(page);

        public Task<Page> PopAsync() => Stack.PopAsync();

        /// <summary>
        /// Only records the page on the application's modal stack and parents it there, completing
        /// at once; nothing is presented modally as Xamarin.Forms would.
        /// </summary>
        public Task PushModalAsync(Page page)
        {
            Application.Current.ModalStack.Add(page);
            page.Parent = Application.Current;
            return Task.CompletedTask;
        }
    }

    public class Page : VisualElement
    {
        INavigation navigation;

        public string Title { get; set; }

        public INavigation Navigation => navigation ?? (navigation = new NavigationProxy(this));

        /// <summary>
        /// Completes at once instead of when the alert is dismissed, as the Xamarin.Forms task
        /// does.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Device.PlatformServices?.DisplayAlert(title, message, cancel);
            return Task.CompletedTask;
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;

        public View Content
        {
            get => content;
            set => content = Replace(content, value);
        }
    }

    public class NavigationPage : Page
    {
        internal readonly List<Page> Stack = new List<Page>();

        public NavigationPage(Page root) => PushAsync(root);

        public Page CurrentPage => Stack.LastOrDefault();

        public Task PushAsync(Page page)
        {
            Stack.Add(page);
            Adopt(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var page = CurrentPage;
            if (Stack.Count < 2)
                return Task.FromResult<Page>(null);
            Stack.Remove(page);
            Orphan(page);
            return Task.FromResult(page);
        }

        public static void SetTitleView(BindableObject bindable, View value) => bindable.Attached["TitleView"] = value;
    }

    public class FlyoutPage : Page
    {
        Page flyout, detail;

        public Page Flyout
        {
            get => flyout;
            set => flyout = Replace(flyout, value);
        }

        public Page Detail
        {
            get => detail;
            set => detail = Replace(detail, value);
        }

        public bool IsPresented { get; set; }
    }

    public static class Device
    {
        public const string Android = "Android";

        internal static IPlatformServices PlatformServices { get; set; }

        /// <summary>
        /// Always reports Android, unlike Xamarin.Forms, which reports the platform it runs on.
        /// </summary>
        public static string RuntimePlatform => Android;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (PlatformServices == null)
                action();
            else
                PlatformServices.BeginInvokeOnMainThread(action);
        }
    }
}
