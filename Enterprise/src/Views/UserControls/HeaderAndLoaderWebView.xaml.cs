using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enterprise.Views.UserControls
{
    public partial class HeaderAndLoaderWebView : StackLayout
    {
        /// <summary>
        /// Bindable property for <see cref="ICommand"/> property - LoadingFinishedCommand
        /// </summary>
        public static readonly BindableProperty LoadingFinishedCommandProperty =
            BindableProperty.Create(
                "LoadingFinishedCommand",
                typeof(ICommand),
                typeof(HeaderAndLoaderWebView));

        /// <summary>
        /// Bindable property for <see cref="bool"/> property - LoaderIsVisible
        /// </summary>
        public static readonly BindableProperty LoaderIsVisibleProperty =
            BindableProperty.Create(
                "LoaderIsVisible",
                typeof(bool),
                typeof(HeaderAndLoaderWebView),
                false
            );

        /// <summary>
        /// Bindable property for <see cref="bool"/> property - ViewIsVisible
        /// </summary>
        public static readonly BindableProperty ViewIsVisibleProperty =
            BindableProperty.Create(
                "ViewIsVisible",
                typeof(bool),
                typeof(HeaderAndLoaderWebView),
                false
            );

        /// <summary>
        /// Bindable property for <see cref="int"/> property - LoaderHeightRequest
        /// </summary>
        public static readonly BindableProperty LoaderHeightRequestProperty =
            BindableProperty.Create(
                "LoaderHeightRequest",
                typeof(int),
                typeof(HeaderAndLoaderWebView),
                0
            );

        /// <summary>
        /// Bindable property for <see cref="bool"/> property - LoaderIsRunning
        /// </summary>
        public static readonly BindableProperty LoaderIsRunningProperty =
            BindableProperty.Create(
                "LoaderIsRunning",
                typeof(bool),
                typeof(HeaderAndLoaderWebView),
                true
            );

        /// <summary>
        /// Bindable property for <see cref="string"/> property - SourceUri
        /// </summary>
        public static readonly BindableProperty SourceUriProperty =
            BindableProperty.Create(
                "SourceUri",
                typeof(string),
                typeof(HeaderAndLoaderWebView));

        /// <summary>
        /// Composite view pairing a loading spinner with a web view; each exposes bindable state
        /// the XAML can bind against.
        /// </summary>
        public HeaderAndLoaderWebView()
        {
            InitializeComponent();
            // The spinner and web view bind to this control rather than the page's context, so
            // their XAML bindings resolve against the bindable properties declared above.
            LoaderActivityIndicator.BindingContext = this;
            HeaderWebview.BindingContext = this;
        }

        /// <summary>
        /// Command for the web view
        /// </summary>
        public ICommand LoadingFinishedCommand
        {
            // Holds whatever command is bound; executing it when loading finishes is left to the
            // XAML bindings.
            get => (ICommand)GetValue(LoadingFinishedCommandProperty);
            set => SetValue(LoadingFinishedCommandProperty, value);
        }

        /// <summary>
        /// Visibility of the loader
        /// </summary>
        public bool LoaderIsVisible
        {
            get => (bool)GetValue(LoaderIsVisibleProperty);
            set => SetValue(LoaderIsVisibleProperty, value);
        }

        /// <summary>
        /// Visibility of the web view
        /// </summary>
        public bool ViewIsVisible
        {
            get => (bool)GetValue(ViewIsVisibleProperty);
            set => SetValue(ViewIsVisibleProperty, value);
        }

        /// <summary>
        /// Loader Height
        /// </summary>
        public int LoaderHeightRequest
        {
            get => (int)GetValue(LoaderHeightRequestProperty);
            set => SetValue(LoaderHeightRequestProperty, value);
        }

        /// <summary>
        /// Loader is running
        /// </summary>
        public bool LoaderIsRunning
        {
            // Defaults to true, so the spinner runs until something sets it false.
            get { return (bool)GetValue(LoaderIsRunningProperty); }
            set { SetValue(LoaderIsRunningProperty, value); }
        }

        /// <summary>
        /// Uri for the web view to use
        /// </summary>
        public string SourceUri
        {
            // Stored under the name "SourceUri", which is the name OnPropertyChanged compares
            // against.
            get { return (string)GetValue(SourceUriProperty); }
            set { SetValue(SourceUriProperty, value); }
        }
        /// <summary>
        /// Base call must come first so bindable property plumbing and listeners still see every
        /// change.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Registered as "SourceUri", so this matches changes to SourceUri.
            if (propertyName == SourceUriProperty.PropertyName)
            {
            }
        }
    }

    /// <summary>
    /// WebView subtype used for the header web view; it keeps the base property-change behaviour.
    /// </summary>
    public class HeadersWebView : WebView
    {
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }
    }
}
