using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Utilities;

namespace MVVMHelper
{
    /// <summary>
    /// Bindable base of every view model: property notification and the loading state that the
    /// data-loading view models share.
    /// </summary>
    public class BaseViewModel : NotifyPropertyChange
    {
        private bool dataIsAvailable;
        private bool loadingIsVisible;
        private string errorMessage;

        public bool DataIsAvailable { get => dataIsAvailable; set => SetAndNotify(ref dataIsAvailable, value); }
        public bool LoadingIsVisible { get => loadingIsVisible; set => SetAndNotify(ref loadingIsVisible, value); }
        public string ErrorMessage { get => errorMessage; set => SetAndNotify(ref errorMessage, value); }

        public void SetLoadingState(bool isLoading)
        {
            LoadingIsVisible = isLoading;
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged for the calling property when the value
        /// changed.
        /// </summary>
        protected bool SetAndNotify<F>(ref F field, F value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<F>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Runs loadData once the constructor that called this has finished (the main loop runs
        /// it next), as a page shows first and its data comes after.
        /// </summary>
        protected async void StartLoad<T>(Task<T> task, Func<Task<T>, Task> loadData)
        {
            await Task.Yield();
            await loadData(task);
        }

        /// <summary>
        /// Awaits the task with the loader shown. A failed task gives default(T) and its message
        /// in ErrorMessage; DataIsAvailable tells whether anything came back.
        /// </summary>
        protected async Task<T> Load<T>(Task<T> task)
        {
            T data = default(T);
            SetLoadingState(true);
            try
            {
                data = await task;
                ErrorMessage = null;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            DataIsAvailable = data != null;
            SetLoadingState(false);
            return data;
        }
    }
}
