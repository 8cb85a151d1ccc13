/*
 * Lists inbox or sent mail in pages and lets the user switch folder, load more, refresh, open,
 * delete and mark mails read. One request object, mailReq, carries the user email, page number and
 * totals, and every fetch shares it. Switching folder or refreshing resets it to page one, and
 * ShowMore advances it. InitializeBindableProperties replaces the list with the loaded page and
 * recomputes the "loaded/total" text and whether more can be loaded, while ShowMore appends
 * further pages to the same list.
 */
using Enterprise.Models;
using static Enterprise.Services.Service;
using Enterprise.Views;
using MVVMHelper;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Utilities;
using Utilities.Extensions;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    class MessagesViewModel : CLENavigationViewModel<MessagesPresentationModel>
    {
        /// <summary>
        /// Number of mails fetched into MailList so far, compared with the total to decide whether
        /// more pages exist.
        /// </summary>
        private int retrievedMailCount;
        /// <summary>
        /// Built when the view model is created, so it carries the email cached at that moment. The
        /// page size stays 5 for every fetch.
        /// </summary>
        private GetMailsReq mailReq = new GetMailsReq() { Email = CacheManager.Instance.GetEntry<string>(CacheManager.Keys.Email), CurrentPage = 1, PageSize = 5, TotalRecords = 0, UnReadMails = 0 };

        public MessagesViewModel(INavigation navigation, bool inboxIsSelected, Task<MessagesPresentationModel> messagesTask) : base(navigation, messagesTask)
        {
            InboxIsSelected = inboxIsSelected;
        }

        protected override void InitializeBindableProperties(MessagesPresentationModel data)
        {
            // A null mail list turns off DataIsAvailable and leaves the previous list and counters
            // as they were.
            if (data.Mails != null)
            {
                retrievedMailCount = data.Mails.Count;
                mailReq.TotalRecords = data.TotalRecords;
                MailList = new ObservableCollection<MessagesPresentationModel.MailObj>(data.Mails);
                // For example, 12 total and 5 loaded gives "5/12" and CanShowMore true.
                CanShowMore = data.TotalRecords > retrievedMailCount;
                CurrentPageDisplay = retrievedMailCount + "/" + data.TotalRecords;
            }
            else
            {
                DataIsAvailable = false;
            }
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            ComposeCommand = buttonHelper.CreateAsyncCommand(
                () => navigationHelper.NavigateTo(new Views.ComposeMessageOptionsPage()));
            InboxCommand = buttonHelper.CreateAsyncCommand(
                () => GetInbox());
            SentCommand = buttonHelper.CreateAsyncCommand(
                () => GetSent());
            // These two commands take the mail from the command parameter, so the view must pass
            // the row's mail.
            DeleteCommand = buttonHelper.CreateAsyncCommand(
                (MessagesPresentationModel.MailObj m) => DeleteMail(m));
            MarkAsReadCommand = buttonHelper.CreateAsyncCommand(
                (MessagesPresentationModel.MailObj m) => MarkMailAsRead(m));
            ShowMoreCommand = buttonHelper.CreateAsyncCommand(
                () => ShowMore());
            SelectMailCommand = buttonHelper.CreateAsyncCommand(
                () => SelectMail(SelectedMail));
            // Built directly rather than through the helper, so it is not part of
            // ChangeCanExecuteCommands.
            RefreshMailCommand = new Command(async () => await RefreshMail());
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)ComposeCommand).ChangeCanExecute();
            ((Command)ShowMoreCommand).ChangeCanExecute();
            ((Command)SelectMailCommand).ChangeCanExecute();
            ((Command)DeleteCommand).ChangeCanExecute();
            ((Command)MarkAsReadCommand).ChangeCanExecute();
        }

        #region BindableProperties
        public ObservableCollection<MessagesPresentationModel.MailObj> MailList
        {
            get => mailList;
            set
            {
                mailList = value;
                OnPropertyChanged(nameof(MailList));
            }
        }
        public MessagesPresentationModel.MailObj SelectedMail
        {
            get => selectedMail;
            set
            {
                selectedMail = value;
                OnPropertyChanged(nameof(SelectedMail));
            }
        }
        public bool InboxIsSelected
        {
            get => inboxIsSelected;
            set
            {
                inboxIsSelected = value;
                OnPropertyChanged(nameof(InboxIsSelected));
                // SentIsSelected is computed from this flag, so its change is raised here too.
                OnPropertyChanged(nameof(SentIsSelected));
            }
        }
        public bool SentIsSelected { get => !InboxIsSelected; }
        public bool CanShowMore
        {
            get => canShowMore;
            set
            {
                canShowMore = value;
                OnPropertyChanged(nameof(CanShowMore));
            }
        }
        public bool ShowMoreIsLoading
        {
            get => showMoreIsLoading;
            set
            {
                showMoreIsLoading = value;
                OnPropertyChanged(nameof(ShowMoreIsLoading));
                OnPropertyChanged(nameof(ShowMoreNotLoading));
            }
        }
        public bool ShowMoreNotLoading { get => !ShowMoreIsLoading; }
        public string CurrentPageDisplay
        {
            get => currentPageDisplay;
            set
            {
                currentPageDisplay = value;
                OnPropertyChanged(nameof(CurrentPageDisplay));
            }
        }
        public bool IsRefreshing { get => isRefreshing; set { isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); } }
        #endregion

        #region BindableCommands
        public ICommand ComposeCommand { get; private set; }

        public ICommand InboxCommand { get; private set; }
        private async Task GetInbox()
        {
            InboxIsSelected = true;
            // Page, total and unread count are reset so the chosen folder starts from its first
            // page.
            mailReq.CurrentPage = 1;
            mailReq.TotalRecords = 0;
            mailReq.UnReadMails = 0;
            await LoadData(App.Service.GetInboxMailsAsync(mailReq));
        }

        public ICommand SentCommand { get; private set; }
        private async Task GetSent()
        {
            InboxIsSelected = false;
            mailReq.CurrentPage = 1;
            mailReq.TotalRecords = 0;
            mailReq.UnReadMails = 0;
            await LoadData(App.Service.GetMailAsync(mailReq));
        }

        public ICommand ShowMoreCommand { get; private set; }
        private async Task ShowMore()
        {
            ShowMoreIsLoading = true;
            // Continuing the example, page 2 brings the count to 10 ("10/12") and page 3 to 12,
            // which turns CanShowMore off.
            mailReq.CurrentPage += 1;
            MessagesPresentationModel model = InboxIsSelected ? await App.Service.GetInboxMailsAsync(mailReq) : await App.Service.GetMailAsync(mailReq);
            foreach (var m in model.Mails)
            {
                MailList.Add(m);
            }
            retrievedMailCount += model.Mails.Count;
            // The total comes from Data, the last full load, not from this page's response.
            CurrentPageDisplay = retrievedMailCount + "/" + Data.TotalRecords;
            ShowMoreIsLoading = false;
            CanShowMore = Data.TotalRecords > retrievedMailCount;
        }

        public ICommand SelectMailCommand { get; private set; }
        private async Task SelectMail(MessagesPresentationModel.MailObj selectedMail)
        {
            // The property is checked here, while the parameter holds the value read when the
            // command ran.
            if (SelectedMail == null)
            {
                return;
            }
            if (InboxIsSelected)
            {
                await navigationHelper.NavigateTo(new MessageDetailsPage(selectedMail.EntID));
                // Marked read on the server only after the details page has been pushed, then
                // flagged locally so the row updates.
                await App.Service.MarkEmailAsReadAsync(selectedMail.EntID);
                selectedMail.IsRead = true;
            }
            else if (SentIsSelected)
            {
                await navigationHelper.NavigateTo(new MessageDetailsPage(selectedMail.SendTime));
            }
            // Cleared after navigation so the list shows no selection when the user returns.
            SelectedMail = null;
        }

        public ICommand DeleteCommand { get; private set; }
        private async Task DeleteMail(MessagesPresentationModel.MailObj mail)
        {
            // Nothing happens unless the user confirms.
            if (await Application.Current.MainPage.DisplayAlert("Delete", "Are you sure you want to delete the mail?", "OK", "Cancel"))
            {
                // IsLoading marks the row busy while the server call runs. The mail is removed
                // from the list once the call returns.
                mail.IsLoading = true;
                await App.Service.DeleteMailByIDAsync(mail.EntID);
                MailList.Remove(mail);
                mail.IsLoading = false;
            }
        }

        public ICommand MarkAsReadCommand { get; private set; }
        private async Task MarkMailAsRead(MessagesPresentationModel.MailObj mail)
        {
            mail.IsLoading = true;
            await App.Service.MarkEmailAsReadAsync(mail.EntID);
            mail.IsRead = true;
            mail.IsLoading = false;
        }

        public ICommand RefreshMailCommand { get; private set; }
        /// <summary>
        /// Reloads the current folder from page one. Unlike the folder switches, it does not reset
        /// the request's TotalRecords.
        /// </summary>
        private async Task RefreshMail()
        {
            mailReq.CurrentPage = 1;
            if (InboxIsSelected)
            {
                await LoadData(App.Service.GetInboxMailsAsync(mailReq));
            }
            else
            {
                await LoadData(App.Service.GetMailAsync(mailReq));
            }
            // Cleared after the reload so a bound pull-to-refresh indicator stops.
            IsRefreshing = false;
        }
        #endregion

        #region BindableFields
        private ObservableCollection<MessagesPresentationModel.MailObj> mailList;
        private MessagesPresentationModel.MailObj selectedMail;
        private bool inboxIsSelected;
        private bool canShowMore;
        private bool showMoreIsLoading = false;
        private string currentPageDisplay;
        private bool isRefreshing = false;
        #endregion
    }
}
