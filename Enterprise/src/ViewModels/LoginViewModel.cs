/*
 * Signs a user in with email and password, or automatically with a stored token, then opens the
 * home page. Both paths build an EnterpriseRepository and go through LoginAsync. LoginAsync swaps
 * the app-wide service, loads the login result into Data, and saves, deletes or keeps the stored
 * credentials. The constructor starts the token login, and the Email and Password setters re-query
 * the login button so it enables as the fields become valid.
 */
using Enterprise.Models;
using MVVMHelper;
using System;
using Utilities.UIHelpers;
using Utilities.Validation;
using Xamarin.Forms;
using System.Threading.Tasks;
using Enterprise.Utils.DependencyServices;
using Enterprise.Views;
using Enterprise.Services;
using Utilities;
using System.Windows.Input;

namespace Enterprise.ViewModels
{
    sealed class LoginViewModel : CLENavigationViewModel<LoginModel>
    {
        public LoginViewModel(INavigation navigation) : base(navigation)
        {
            // Started without awaiting, so the constructor returns while the stored-token login
            // may still be running.
            LoginIfRemembered();
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            LoginCommand = buttonHelper.CreateAsyncCommand(
                () => Login(),
                () => CanExecuteLogin()
            );
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)LoginCommand).ChangeCanExecute();
        }

        protected override void InitializeBindableProperties(LoginModel data)
        {
        }

        #region BindableProperties
        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
                ((Command)LoginCommand).ChangeCanExecute();
            }
        }
        public string Password { get => password; set { password = value; OnPropertyChanged(nameof(Password)); ((Command)LoginCommand).ChangeCanExecute(); } }
        /// <summary>
        /// Does not touch the login button, since RememberLogin plays no part in CanExecuteLogin.
        /// </summary>
        public bool RememberLogin { get => rememberLogin; set { rememberLogin = value; OnPropertyChanged(nameof(RememberLogin)); } }
        public bool LoginIncorrect { get => loginIncorrect; set { loginIncorrect = value; OnPropertyChanged(nameof(LoginIncorrect)); } }
        #endregion

        #region BindableCommands
        public ICommand LoginCommand { get; private set; }
        private async Task Login()
        {
            // Manual login uses the primary endpoint with email and password. Auto-login below
            // uses a different endpoint with the token. The setting ENTERPRISE_API_URL, when set,
            // replaces both.
            string restUrl = Environment.GetEnvironmentVariable("ENTERPRISE_API_URL") ?? "https://api-primary.example/api/";
            EnterpriseRepository repository = new EnterpriseRepository(restUrl, Email, Password);
            await LoginAsync(repository, false, RememberLogin);
        }
        #endregion

        #region BindableHelperMethods
        private void SetLoginFieldsIfRemembered()
        {
            // The fields are filled only when both stored values are non-empty.
            string email = DependencyService.Get<IAccountManager>().GetUsername();
            string password = DependencyService.Get<IAccountManager>().GetPassword();

            if (email != string.Empty && password != string.Empty)
            {
                Email = email;
                Password = password;
            }
        }
        private async Task LoginAsync(EnterpriseRepository repository, bool autoLogin, bool rememberLogin)
        {
            // Replaces App.Service, so every later service call in the app goes through this
            // repository and its credentials.
            App.Service = new Service(repository);
            await LoadData(App.Service.LoginAsync());
            // A failed request leaves Data null, which counts as a failed login with no message.
            bool successfulLogin = Data != null ? Data.Value : false;
            // Only the service's known wrong-credentials message sets LoginIncorrect. Any other
            // failure gets an alert instead.
            LoginIncorrect = Data?.Message == Service.LoginErrorMessage;
            if (successfulLogin)
            {
                // A manual login with RememberLogin on stores the email, password and the token
                // the repository now holds. With it off, the stored values are removed. An
                // auto-login leaves them as they are.
                if (rememberLogin && !autoLogin)
                {
                    DependencyService.Get<IAccountManager>().SaveCredentials(Email, Password, repository.AuthToken);
                }
                else if (!autoLogin)
                {
                    DependencyService.Get<IAccountManager>().DeleteCredentials();
                }

                // Later screens read the user's email from this cache entry, as the message view
                // models do.
                CacheManager.Instance.AddEntry(CacheManager.Keys.Email, Email);
                await navigationHelper.NavigateTo(new HomePage(Data, Email));
            }
            else if (!LoginIncorrect)
            {
                await Application.Current.MainPage.DisplayAlert("Error", Data?.Message, "OK");
            }
        }
        private async Task LoginIfRemembered()
        {
            string authToken = DependencyService.Get<IAccountManager>().GetAuthToken();
            // A non-empty stored token is what triggers auto-login. The stored email and password
            // only fill the fields, which also supply the email cached after success.
            if (authToken != string.Empty)
            {
                SetLoginFieldsIfRemembered();
                EnterpriseRepository repository = new EnterpriseRepository(Environment.GetEnvironmentVariable("ENTERPRISE_API_URL") ?? "https://api-secondary.example/api/", authToken);
                await LoginAsync(repository, true, RememberLogin);
            }
        }

        /// <summary>
        /// Both the email format check and the password check must pass. This runs again on each
        /// change of either field.
        /// </summary>
        private bool CanExecuteLogin()
        {
            EmailValidation emailValidation = new EmailValidation();
            BaseValidation<String> baseValidation = new BaseValidation<String>();
            return (emailValidation.IsValid(Email) && baseValidation.IsValid(Password));
        }
        #endregion

        #region BindableFields
        private bool loginIncorrect;
        private string email = "";
        private string password = "";
        /// <summary>
        /// Defaults to on, so a manual login stores credentials unless the user turns it off.
        /// </summary>
        private bool rememberLogin = true;
        #endregion
    }
}
