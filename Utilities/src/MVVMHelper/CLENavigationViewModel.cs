using System.Threading.Tasks;
using Xamarin.Forms;

namespace MVVMHelper
{
    /// <summary>
    /// Page view model that loads one T: the Task constructor starts the load, and when it ends
    /// Data is set and InitializeBindableProperties runs with it.
    /// </summary>
    public abstract class CLENavigationViewModel<T> : BaseNavigationViewModel
    {
        private T data;

        public T Data { get => data; private set => SetAndNotify(ref data, value); }

        protected CLENavigationViewModel(INavigation navigation) : base(navigation)
        {
        }

        protected CLENavigationViewModel(INavigation navigation, Task<T> task) : base(navigation)
        {
            StartLoad(task, LoadData);
        }

        /// <summary>
        /// Data already loaded: set now, and InitializeBindableProperties is left to the caller.
        /// </summary>
        protected CLENavigationViewModel(INavigation navigation, T data) : base(navigation)
        {
            Data = data;
            DataIsAvailable = data != null;
        }

        protected async Task LoadData(Task<T> task)
        {
            Data = await Load(task);
            InitializeBindableProperties(Data);
        }

        protected abstract void InitializeBindableProperties(T data);
    }
}
