using System.Threading.Tasks;

namespace MVVMHelper
{
    /// <summary>
    /// View model of a view with no navigation of its own that loads one T, as
    /// CLENavigationViewModel does.
    /// </summary>
    public abstract class CLEViewModel<T> : BaseViewModel
    {
        private T data;

        public T Data { get => data; private set => SetAndNotify(ref data, value); }

        protected CLEViewModel(Task<T> task)
        {
            StartLoad(task, LoadData);
        }

        protected async Task LoadData(Task<T> task)
        {
            Data = await Load(task);
            InitializeBindableProperties(Data);
        }

        protected abstract void InitializeBindableProperties(T data);
    }
}
