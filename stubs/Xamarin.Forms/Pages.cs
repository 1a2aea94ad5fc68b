// Stand-in for Xamarin.Forms: Page, ContentPage, NavigationPage, INavigation, Application and the alert arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public partial class Page : VisualElement
    {
        public const string AlertSignalName = "Xamarin.SendAlert";

        bool hasAppeared;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public Task<bool> DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var args = new AlertArguments(title, message, accept, cancel);
            MessagingCenter.Send<Page, AlertArguments>(this, AlertSignalName, args);
            return args.Result.Task;
        }

        /// <summary>
        /// Unlike Xamarin.Forms, this sends no busy-state message and raises no
        /// Application.PageAppearing event.
        /// </summary>
        public void SendAppearing()
        {
            if (hasAppeared)
            {
                return;
            }
            hasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            (this as NavigationPage)?.CurrentPage?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!hasAppeared)
            {
                return;
            }
            (this as NavigationPage)?.CurrentPage?.SendDisappearing();
            hasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        internal bool HasAppeared => hasAppeared;

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        // A modal page closes itself; any other page leaves the back button to the phone.
        protected virtual bool OnBackButtonPressed()
        {
            if (Parent is Application app && app.ModalStack.Contains(this))
            {
                app.PopModal();
                return true;
            }
            return false;
        }
    }

    [ContentProperty("Content")]
    public partial class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ReparentChild(b, o, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        public override IEnumerable<Element> LogicalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };
    }

    public partial class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);

        readonly List<Page> stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root) => Push(root);

        public Page CurrentPage => stack.LastOrDefault();
        public Page RootPage => stack.FirstOrDefault();
        internal IReadOnlyList<Page> Stack => stack;

        public override IEnumerable<Element> LogicalChildren => stack.ToArray();

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);

        /// <summary>
        /// Push swaps pages at once and raises no Pushed event, unlike Xamarin.Forms, whose
        /// PushAsync waits for the platform transition and then raises Pushed.
        /// </summary>
        internal void Push(Page page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            if (stack.Contains(page))
            {
                throw new InvalidOperationException("Page must not already be in the navigation stack.");
            }
            var previous = CurrentPage;
            stack.Add(page);
            page.Parent = this;
            if (HasAppeared)
            {
                previous?.SendDisappearing();
                page.SendAppearing();
            }
            OnPropertyChanged(nameof(CurrentPage));
        }

        /// <summary>
        /// No Popped event is raised here, unlike Xamarin.Forms.
        /// </summary>
        internal Page Pop()
        {
            if (stack.Count <= 1)
            {
                return null;
            }
            var page = CurrentPage;
            stack.Remove(page);
            if (HasAppeared)
            {
                page.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            page.Parent = null;
            OnPropertyChanged(nameof(CurrentPage));
            return page;
        }

        /// <summary>
        /// No PoppedToRoot event is raised here, unlike Xamarin.Forms.
        /// </summary>
        internal void PopToRoot()
        {
            if (stack.Count <= 1)
            {
                return;
            }
            var top = CurrentPage;
            if (HasAppeared)
            {
                top.SendDisappearing();
            }
            var removed = stack.Skip(1).ToList();
            stack.RemoveRange(1, removed.Count);
            removed.ForEach(p => p.Parent = null);
            if (HasAppeared)
            {
                RootPage.SendAppearing();
            }
            OnPropertyChanged(nameof(CurrentPage));
        }

        /// <summary>
        /// Unlike Xamarin.Forms, a page that is not in the stack is silently ignored here instead
        /// of raising ArgumentException. Removing a lone root page goes to Pop, which leaves it in
        /// place, where Xamarin.Forms throws InvalidOperationException.
        /// </summary>
        internal void RemovePage(Page page)
        {
            if (page == CurrentPage)
            {
                Pop();
                return;
            }
            if (page == RootPage && stack.Count == 1)
            {
                throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            }
            if (stack.Remove(page))
            {
                page.Parent = null;
            }
        }

        /// <summary>
        /// Unlike Xamarin.Forms, a null page or a page already in the stack is not rejected here.
        /// </summary>
        internal void InsertPageBefore(Page page, Page before)
        {
            var index = stack.IndexOf(before);
            if (index < 0)
            {
                throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            }
            stack.Insert(index, page);
            page.Parent = this;
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
            {
                return true;
            }
            if (stack.Count > 1)
            {
                Pop();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }

    public partial interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
    }

    // The Navigation of an element: the stack of the NavigationPage holding it, and the application's modal stack.
    internal sealed class NavigationProxy : INavigation
    {
        readonly Element owner;

        public NavigationProxy(Element owner) => this.owner = owner;

        NavigationPage NavigationPage
        {
            get
            {
                for (var element = owner; element != null; element = element.Parent)
                {
                    if (element is NavigationPage page)
                    {
                        return page;
                    }
                }
                return null;
            }
        }

        NavigationPage RequireNavigationPage(string operation)
        {
            return NavigationPage ?? throw new InvalidOperationException($"{operation} is not supported globally on Android, please use a NavigationPage.");
        }

        static Application App => Application.Current ?? throw new InvalidOperationException("No application is running.");

        public IReadOnlyList<Page> NavigationStack => NavigationPage?.Stack.ToList() ?? new List<Page>();
        public IReadOnlyList<Page> ModalStack => Application.Current?.ModalStack.ToList() ?? new List<Page>();

        public void InsertPageBefore(Page page, Page before) => RequireNavigationPage(nameof(InsertPageBefore)).InsertPageBefore(page, before);
        public void RemovePage(Page page) => RequireNavigationPage(nameof(RemovePage)).RemovePage(page);
        public Task<Page> PopAsync() => PopAsync(true);
        /// <summary>
        /// The animated argument is ignored in this stub; in Xamarin.Forms it decides whether the
        /// transition is animated.
        /// </summary>
        public Task<Page> PopAsync(bool animated) => Task.FromResult(RequireNavigationPage(nameof(PopAsync)).Pop());
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Task.FromResult(App.PopModal());
        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            RequireNavigationPage(nameof(PopToRootAsync)).PopToRoot();
            return Task.CompletedTask;
        }

        // On a phone an awaited push finishes after its animation, on a later turn of the UI loop.
        static async Task Animation() => await Task.Yield();

        public Task PushAsync(Page page) => PushAsync(page, true);

        /// <summary>
        /// Here too animated is ignored, unlike Xamarin.Forms.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            RequireNavigationPage(nameof(PushAsync)).Push(page);
            return Animation();
        }

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            App.PushModal(page);
            return Animation();
        }
    }

    public partial class Application : Element
    {
        Page mainPage;
        ResourceDictionary resources;
        readonly List<Page> modalStack = new List<Page>();

        public Application() => Current = this;

        public static Application Current { get; set; }

        public Page MainPage
        {
            get { return mainPage; }
            // Unlike Xamarin.Forms, which throws ArgumentNullException for a null MainPage, this
            // setter accepts null and just detaches the old page.
            set
            {
                if (mainPage == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(MainPage));
                var old = mainPage;
                mainPage = value;
                old?.SendDisappearing();
                if (old != null && old.Parent == this)
                {
                    old.Parent = null;
                }
                if (value != null)
                {
                    value.Parent = this;
                    value.SendAppearing();
                }
                OnPropertyChanged(nameof(MainPage));
            }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set
            {
                resources = value;
                ResolveDynamicResourcesDeep();
            }
        }

        internal override ResourceDictionary LocalResources => resources;

        internal IReadOnlyList<Page> ModalStack => modalStack;

        public override IEnumerable<Element> LogicalChildren => (mainPage == null ? Enumerable.Empty<Element>() : new Element[] { mainPage }).Concat(modalStack).ToArray();

        /// <summary>
        /// Unlike Xamarin.Forms, this raises neither the ModalPushing nor the ModalPushed event of
        /// the application.
        /// </summary>
        internal void PushModal(Page page)
        {
            var previous = modalStack.LastOrDefault() ?? mainPage;
            modalStack.Add(page);
            page.Parent = this;
            previous?.SendDisappearing();
            page.SendAppearing();
        }

        /// <summary>
        /// ModalPopping and ModalPopped are not raised here, so a pop cannot be cancelled as it can
        /// in Xamarin.Forms.
        /// </summary>
        internal Page PopModal()
        {
            var page = modalStack.LastOrDefault();
            if (page == null)
            {
                return null;
            }
            modalStack.Remove(page);
            page.SendDisappearing();
            (modalStack.LastOrDefault() ?? mainPage)?.SendAppearing();
            page.Parent = null;
            return page;
        }

        public void SendStart() => OnStart();

        public void SendSleep() => OnSleep();

        public void SendResume() => OnResume();

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public partial class AlertArguments
    {
        public AlertArguments(string title, string message, string accept, string cancel)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Result = new TaskCompletionSource<bool>();
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public TaskCompletionSource<bool> Result { get; }

        public void SetResult(bool result) => Result.TrySetResult(result);
    }
}
