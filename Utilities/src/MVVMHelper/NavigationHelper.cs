using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MVVMHelper
{
    /// <summary>
    /// Page moves of a view model. Home is the page right above the navigation root (the login
    /// page).
    /// </summary>
    public class NavigationHelper
    {
        private readonly INavigation navigation;

        public NavigationHelper(INavigation navigation)
        {
            this.navigation = navigation;
        }

        public Task NavigateTo(Page page)
        {
            return navigation.PushAsync(page);
        }

        public async Task NavigateToHome()
        {
            var stack = navigation.NavigationStack.ToList();
            for (int i = stack.Count - 2; i > 1; i--)
            {
                navigation.RemovePage(stack[i]);
            }
            if (stack.Count > 2)
            {
                await navigation.PopAsync();
            }
        }

        /// <summary>
        /// This helper's page may leave the stack on the way home, and its navigation with it, so
        /// the page is pushed through the root page's navigation, which stays.
        /// </summary>
        public async Task NavigateToHome(Page page)
        {
            var root = navigation.NavigationStack[0].Navigation;
            await NavigateToHome();
            await root.PushAsync(page);
        }
    }
}
