/*
 * Composes a message to selected employees and sends it through the service. The constructor
 * passes the rows from GetRowTypes to the base class, and InitializeBindableProperties turns each
 * row into a selectable Contact. SelectContactCommand toggles the current contact, keeping two
 * parallel lists of contacts and names in step and rebuilding the recipients text. SendCommand is
 * enabled only while at least one contact is selected and subject and content are non-blank. Send
 * builds the request from the form fields and the selected contacts, shows a sending flag during
 * the service call, then alerts and navigates home on success or shows the returned message on
 * failure.
 */
using MVVMHelper;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;
using static Enterprise.Services.Service;
using Enterprise.Models;
using Utilities;
using Enterprise.Views;
using Utilities.UIHelpers;

namespace Enterprise.ViewModels
{
    class ComposeMessageViewModel : CLENavigationViewModel<MessagesContactsModel>
    {
        /// <summary>
        /// Kept from the constructor and passed to Send, where it becomes the request's boolean
        /// Type.
        /// </summary>
        private int type;

        /// <summary>
        /// One entry in the bindable contact list; ShowSelected and ShowNotSelected are always
        /// opposite, so a view can bind either one.
        /// </summary>
        public class Contact : NotifyPropertyChange
        {
            private bool showSelected;
            public int AboveStoreID { get; set; }
            public int TableKey { get; set; }
            public string Name { get; set; }
            public bool ShowSelected
            {
                get
                {
                    return showSelected;
                }
                set
                {
                    showSelected = value;
                    // Both names are raised because ShowNotSelected has no field of its own and is
                    // derived from ShowSelected.
                    OnPropertyChanged("ShowSelected");
                    OnPropertyChanged("ShowNotSelected");
                }
            }
            public bool ShowNotSelected
            {
                get
                {
                    return !ShowSelected;
                }
            }
        }

        /// <summary>
        /// SelectContact adds to or removes from this list and recepientsList together, so they
        /// hold the same contacts in the same order; Send reads only this list and the recipients
        /// text is built from the names list.
        /// </summary>
        private List<Contact> selectedContactsList
            = new List<Contact>();
        private List<string> recepientsList
            = new List<string>();
        private List<Contact> contacts
            = new List<Contact>();
        private Contact selectedContact;
        /// <summary>
        /// Placeholder shown while no contact is selected; SelectContact restores it when the last
        /// contact is removed.
        /// </summary>
        private string recepients = "To...";
        private bool recepientsSelected;
        private bool contactsIsVisible;
        /// <summary>
        /// Sent as the mail's DeferTime; the view is offered MinimumDate and MaximumDate as its
        /// range.
        /// </summary>
        private DateTime selectedDate = DateTime.Today;
        private string subject;
        private string content;
        private bool isRequired;
        private bool sendingIsVisible;

        public ComposeMessageViewModel(INavigation navigation, int type, List<IntegerTableTypes> intTableTypes)
            : base(navigation, App.Service.GetRowTypes(type, intTableTypes))
        {
            this.type = type;
        }

        protected override void InitializeCommands()
        {
            // The callback passed to ButtonHelper re-checks SendCommand's CanExecute.
            ButtonHelper buttonHelper =
                new ButtonHelper(() =>
                {
                    ChangeCanExecuteCommands();
                });

            ShowContactListCommand = new Command(() =>
            {
                ContactsIsVisible = true;
            });

            DoneSelectingContactsCommand = new Command(() =>
            {
                ContactsIsVisible = false;
            });

            SelectContactCommand = new Command(() =>
            {
                SelectContact();
            });

            RequiredCommand = new Command(() =>
            {
                IsRequired = !IsRequired;
            });

            // Send receives the field type set in the constructor; the second lambda decides
            // whether the command can run.
            SendCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                    return Send(type);
            }, () =>
            {
                 // Example: one contact, subject "Hi", content of only spaces gives false, so the
                 // button stays disabled until real content is typed.
                 return selectedContactsList.Count > 0 && !string.IsNullOrWhiteSpace(Subject) && !string.IsNullOrWhiteSpace(Content);
            });
        }

        /// <summary>
        /// The cast is needed because ICommand has no ChangeCanExecute; it throws if SendCommand
        /// was created as some other ICommand type.
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)SendCommand).ChangeCanExecute();
        }

       

        protected override void InitializeBindableProperties(MessagesContactsModel data)
        {
            // Each row's matching properties are copied into a new Contact by reflection, then
            // selection is cleared so the list starts with nothing picked.
            foreach (MessagesContactsModel.RowType rowType in data.DataObj)
            {
                Contact contact = new Contact();
                ReflectionHelper.FillPropertyValuesFrom(rowType, contact);

                contact.ShowSelected = false;
                Contacts.Add(contact);
            }
        }

        public List<Contact> Contacts
        {
            get
            {
                return contacts;
            }
            set
            {
                contacts = value;
                OnPropertyChanged("Contacts");
            }
        }

        public Contact SelectedContact
        {
            get
            {
                return selectedContact;
            }
            set
            {
                selectedContact = value;
                OnPropertyChanged("SelectedContact");
            }
        }

        public string Recepients
        {
            get
            {
                return recepients;
            }
            set
            {
                recepients = value;
                OnPropertyChanged("Recepients");
            }
        }

        public bool RecepientsSelected
        {
            get
            {
                return recepientsSelected;
            }
            set
            {
                recepientsSelected = value;
                OnPropertyChanged("RecepientsSelected");
            }
        }

        /// <summary>
        /// Shows or hides the contact list; the Show and Done commands set it, and
        /// ContactsNotVisible is raised alongside because it is derived.
        /// </summary>
        public bool ContactsIsVisible
        {
            get
            {
                return contactsIsVisible;
            }
            set
            {
                contactsIsVisible = value;
                OnPropertyChanged("ContactsIsVisible");
                OnPropertyChanged("ContactsNotVisible");
            }
        }

        public bool ContactsNotVisible
        {
            get
            {
                return !ContactsIsVisible;
            }
        }

        public string Subject
        {
            get
            {
                return subject;
            }
            set
            {
                subject = value;
                // The Send enabled state is re-evaluated on every edit, which requires SendCommand
                // to have been created before Subject is first set.
                OnPropertyChanged("Subject");
                ((Command)SendCommand).ChangeCanExecute();
            }
        }

        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                // Same re-check as Subject, since blank content also disables sending.
                OnPropertyChanged("Content");
                ((Command)SendCommand).ChangeCanExecute();
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                selectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        /// <summary>
        /// Computed on each read, so together with MaximumDate the range is today through one year
        /// after today.
        /// </summary>
        public DateTime MinimumDate
        {
            get
            {
                return DateTime.Today;
            }
        }

        public DateTime MaximumDate
        {
            get
            {
                return DateTime.Today.AddYears(1);
            }
        }

        /// <summary>
        /// Flipped by RequiredCommand and sent as the mail's Required flag; NotRequired is raised
        /// too because it is derived.
        /// </summary>
        public bool IsRequired
        {
            get
            {
                return isRequired;
            }
            set
            {
                isRequired = value;
                OnPropertyChanged("IsRequired");
                OnPropertyChanged("NotRequired");
            }
        }

        public bool NotRequired
        {
            get
            {
                return !IsRequired;
            }
        }

        /// <summary>
        /// True only while InsertEmployeeMailAsync is awaited in Send.
        /// </summary>
        public bool SendingIsVisible
        {
            get
            {
                return sendingIsVisible;
            }
            set
            {
                sendingIsVisible = value;
                OnPropertyChanged("SendingIsVisible");
                OnPropertyChanged("SendingNotVisible");
            }
        }

        public bool SendingNotVisible
        {
            get
            {
                return !SendingIsVisible;
            }
        }


        public ICommand ShowContactListCommand { get; private set; }
        public ICommand DoneSelectingContactsCommand { get; set; }
        public ICommand RequiredCommand { get; private set; }
        public ICommand SelectContactCommand { get; set; }
        /// <summary>
        /// Toggles the contact the view set as SelectedContact; a null selection does nothing.
        /// </summary>
        private void SelectContact()
        {
            if (SelectedContact == null)
            {
                return;
            }

            // A contact already marked selected is removed from both lists, otherwise it is
            // appended to both.
            if (SelectedContact.ShowSelected)
            {
                selectedContactsList.Remove(SelectedContact);
                recepientsList.Remove(SelectedContact.Name);
            }
            else
            {
                selectedContactsList.Add(SelectedContact);
                recepientsList.Add(SelectedContact.Name);
            }

            ((Command)SendCommand).ChangeCanExecute();
            // The flag is flipped only after the lists are updated, because the branch above reads
            // its old value.
            SelectedContact.ShowSelected = !SelectedContact.ShowSelected;

            // Example: selecting Ann then Bob gives "Ann, Bob"; deselecting both returns the count
            // to 0 and the text to "To...".
            Recepients = selectedContactsList.Count > 0 ? string.Join(", ", recepientsList) : "To...";
            RecepientsSelected = selectedContactsList.Count > 0 ? true : false;
            // Clearing the current contact means no item stays marked as the view's selection
            // after each toggle.
            SelectedContact = null;
        }


        public ICommand SendCommand { get; private set; }
        private async Task Send(int type)
        {
            // The request is built before the sending flag is shown, from the values the form
            // holds at that moment.
            InsertEmpMailReq insertEmpMailReq = CreateMailReq(CreateEmployeeMailType(), CreateRowTypeList(), type);

            SendingIsVisible = true;
            SyncRecordsModel syncRecords = await App.Service.InsertEmployeeMailAsync(insertEmpMailReq);
            SendingIsVisible = false;

            // Value is treated as success; on failure the service's Message is shown and the user
            // stays on the page with the form intact.
            if (syncRecords.Value)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Sent", "Mail has been sent", "OK");
                await navigationHelper.NavigateToHome(new MessagesOptionsPage());
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", syncRecords.Message, "OK");
            }
        }

        private InsertEmpMailReq CreateMailReq(MessageDetailsModel.EmployeeMailType mail, List<MessagesContactsModel.RowType> contacts, int type)
        {
            // Convert.ToBoolean maps 0 to false and any other value, such as 1 or -1, to true.
            return new InsertEmpMailReq()
            {
                Mail = mail,
                Rows = contacts,
                Type = Convert.ToBoolean(type)
            };
        }

        /// <summary>
        /// The sender name comes from the cached employee name rather than from the form.
        /// </summary>
        private MessageDetailsModel.EmployeeMailType CreateEmployeeMailType()
        {
            return new MessageDetailsModel.EmployeeMailType()
            {
                DeferTime = SelectedDate,
                FromEmpName = CacheManager.Instance.GetEntry<string>(CacheManager.Keys.EmployeeName),
                Message = Content,
                Subject = Subject,
                Required = IsRequired
            };
        }

        /// <summary>
        /// Reverses the reflection copy from InitializeBindableProperties, turning each selected
        /// Contact back into a row in selection order.
        /// </summary>
        private List<MessagesContactsModel.RowType> CreateRowTypeList()
        {
            List<MessagesContactsModel.RowType> rowTypes = new List<MessagesContactsModel.RowType>();

            foreach(Contact contact in selectedContactsList)
            {
                MessagesContactsModel.RowType rowType = new MessagesContactsModel.RowType();

                ReflectionHelper.FillPropertyValuesFrom(contact, rowType);
                rowTypes.Add(rowType);
            }

            return rowTypes;
        }
    }
}
