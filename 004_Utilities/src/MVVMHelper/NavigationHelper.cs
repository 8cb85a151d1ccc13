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

        public async Task NavigateToHome(Page page)
        {
            await NavigateToHome();
            await NavigateTo(page);
        }
    }
}
