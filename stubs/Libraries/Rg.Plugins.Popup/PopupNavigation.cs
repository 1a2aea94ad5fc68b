// Stand-in for Rg.Plugins.Popup: PopupNavigation.Instance keeps the stack of open popups. A pushed popup gets
// Application.Current as its Parent (so resources resolve) and is sent Appearing; a removed one Disappearing.
// Popup.SendBackPressed is the Android back-button hook the head calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        sealed class PopupNavigationImpl : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                page.Parent = Application.Current;
                stack.Add(page);
                page.SendAppearing();
                return Animation(animate);
            }

            public Task PopAsync(bool animate = true)
            {
                if (stack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                return RemovePageAsync(stack[stack.Count - 1], animate);
            }

            public Task PopAllAsync(bool animate = true)
            {
                if (stack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                while (stack.Count > 0)
                    RemovePageAsync(stack[stack.Count - 1], animate);
                return Animation(animate);
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (!stack.Remove(page))
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                page.SendDisappearing();
                page.Parent = null;
                return Animation(animate);
            }

            // As on a phone, an animated push or pop finishes on a later turn of the UI loop.
            static async Task Animation(bool animate)
            {
                if (animate)
                    await Task.Yield();
            }
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(object context)
        {
        }

        // Hardware back: the top popup gets it first and is closed unless its OnBackButtonPressed returns true.
        // Returns false (after calling backPressedHandler) when no popup is open.
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count > 0)
            {
                if (!stack[stack.Count - 1].SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
