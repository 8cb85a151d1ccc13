using Xamarin.Forms;

namespace MVVMHelper
{
    /// <summary>
    /// View model of a page: keeps the page's navigation and builds the commands on construction.
    /// </summary>
    public abstract class BaseNavigationViewModel : BaseViewModel
    {
        protected INavigation navigation;
        protected NavigationHelper navigationHelper;

        protected BaseNavigationViewModel(INavigation navigation)
        {
            this.navigation = navigation;
            navigationHelper = new NavigationHelper(navigation);
            InitializeCommands();
        }

        protected abstract void InitializeCommands();
    }
}
