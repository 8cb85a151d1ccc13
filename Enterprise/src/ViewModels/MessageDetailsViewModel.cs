/*
 * Shows one mail's details: either a sent mail found by its send time and the cached user email,
 * or an inbox mail found by its ID. Each constructor hands the base class its fetch task and sets
 * IsSentMailDetails, telling the view which kind it holds.
 */
using Enterprise.Models;
using static Enterprise.Services.Service;
using MVVMHelper;
using System;
using System.Linq;
using Utilities;
using Utilities.UIHelpers;
using System.Windows.Input;
using Xamarin.Forms;
using Enterprise.Views;

namespace Enterprise.ViewModels
{
    class MessageDetailsViewModel : CLENavigationViewModel<MessageDetailsPresentationModel>
    {
        public MessageDetailsViewModel(INavigation navigation, DateTime sendTime) : base(navigation, (App.Service.GetMailDetailsAsync(CacheManager.Instance.GetEntry<string>(CacheManager.Keys.Email), sendTime)))
        {
            IsSentMailDetails = true;
        }
        public MessageDetailsViewModel(INavigation navigation, int entId) : base(navigation, (App.Service.GetInboxMailDetailsAsync(new GetMailsReq() { EntID = entId })))
        {
            IsSentMailDetails = false;
        }

        protected override void InitializeBindableProperties(MessageDetailsPresentationModel data)
        {
            // Only the first returned item is shown.
            MessageDetail = data.DataObj[0];
            // Employee names are joined with commas, so "Ann" and "Bo" give "Ann, Bo". With no
            // employee list, the mail's Name is shown instead.
            Recepients = MessageDetail.Employees != null ? string.Join(", ", MessageDetail.Employees.Select(x => x.ToEmpName)) : MessageDetail.Name;
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            // Opens the compose options page from the details screen.
            ComposeCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(new ComposeMessageOptionsPage()));
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)ComposeCommand).ChangeCanExecute();
        }

        #region BindableProperties
        public MessageDetailsPresentationModel.MailObj MessageDetail
        {
            get => messageDetail;
            set
            {
                messageDetail = value;
                OnPropertyChanged(nameof(MessageDetail));
            }
        }
        public string Recepients
        {
            get => recepients;
            set
            {
                recepients = value;
                OnPropertyChanged(nameof(Recepients));
            }
        }
        public bool IsSentMailDetails { get; set; }
        /// <summary>
        /// Any assigned value is dropped: the setter stores null and notifies, so a bound list
        /// reads back no selection.
        /// </summary>
        public object SelectedRow { get => selectedRow; set { selectedRow = null; OnPropertyChanged(nameof(SelectedRow)); } }
        #endregion

        #region BindableCommands
        public ICommand ComposeCommand { get; private set; }
        #endregion
        #region BindableFields
        private MessageDetailsPresentationModel.MailObj messageDetail;
        private string recepients;
        public object selectedRow;
        #endregion
    }
}
