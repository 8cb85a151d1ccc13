/*
 * Backs the messages menu: it fetches the unread count to show or hide an inbox marker and offers
 * inbox, sent and compose navigation. Inbox and sent each open a MessagesPage with a first-page
 * fetch already started. That fetch asks for five mails per page for the cached user email, and a
 * flag tells the page which folder it shows.
 */
using Enterprise.Models;
using MVVMHelper;
using Utilities.UIHelpers;
using Xamarin.Forms;
using Enterprise.Views;
using Utilities;
using static Enterprise.Services.Service;
using System.Windows.Input;

namespace Enterprise.ViewModels
{
    class MessagesOptionsViewModel : CLENavigationViewModel<MessagesModel>
    {
        public MessagesOptionsViewModel(INavigation navigation) : base(navigation, App.Service.GetUnreadMailsAsync())
        {
           
        }

        protected override void InitializeBindableProperties(MessagesModel data)
        {
            // InboxUnreadIsVisible raises no change notification of its own, so it is raised here
            // for the view that was bound before the count came.
            InboxUnreadIsVisible = data?.UnReadMails > 0;
            OnPropertyChanged(nameof(InboxUnreadIsVisible));
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            InboxCommand = buttonHelper.CreateAsyncCommand(
                () => navigationHelper.NavigateTo(new MessagesPage(true, App.Service.GetInboxMailsAsync(new GetMailsReq() { Email = CacheManager.Instance.GetEntry<string>(CacheManager.Keys.Email), CurrentPage = 1, PageSize = 5, TotalRecords = 0, UnReadMails = 0}))));
            SentCommand = buttonHelper.CreateAsyncCommand(
                () => navigationHelper.NavigateTo(new MessagesPage(false, App.Service.GetMailAsync(new GetMailsReq() { Email = CacheManager.Instance.GetEntry<string>(CacheManager.Keys.Email), CurrentPage = 1, PageSize = 5, TotalRecords = 0, UnReadMails = 0}))));
            ComposeCommand = buttonHelper.CreateAsyncCommand(
                () => navigationHelper.NavigateTo(new ComposeMessageOptionsPage()));
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)InboxCommand).ChangeCanExecute();
            ((Command)SentCommand).ChangeCanExecute();
            ((Command)ComposeCommand).ChangeCanExecute();
        }

        #region BindableProperties
        public bool InboxUnreadIsVisible { get; set; }
        #endregion

        #region BindableCommands
        public ICommand InboxCommand { get; private set; }
        public ICommand SentCommand { get; private set; }
        public ICommand ComposeCommand { get; private set; }
        #endregion
    }
}
