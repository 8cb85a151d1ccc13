/*
 * A tappable tile that shows an image, a caption and an optional notification badge with its own
 * text. Only ButtonCommand is a bindable property. The other properties read and write the named
 * child elements directly, so they can be set in XAML or in code but cannot be binding targets.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enterprise.Views.UserControls
{
    public partial class HomeGridButton : StackLayout
    {
        public static BindableProperty ButtonCommandProperty =
            BindableProperty.Create("ButtonCommand", typeof(ICommand), typeof(HomeGridButton));

        public HomeGridButton()
        {
            InitializeComponent();
            // The tap recognizer gets this control as its binding context, so its bindings resolve
            // against this control's properties, such as ButtonCommand, rather than the page's
            // context.
            RootTapGestureRecognizer.BindingContext = this;
        }

        public ICommand ButtonCommand
        {
            get => (ICommand)GetValue(ButtonCommandProperty);
            set => SetValue(ButtonCommandProperty, value);
        }

        public string Text
        {
            get { return ButtonLabel.Text; }
            set { ButtonLabel.Text = value; }
        }

        public ImageSource Source
        {
            get { return ButtonImage.Source; }
            set { ButtonImage.Source = value; }
        }

        public bool ShowNotification
        {
            get { return NotificationBlob.IsVisible; }
            set { NotificationBlob.IsVisible = value; }
        }

        public string NotificationText
        {
            get { return NotificationLabel.Text; }
            set { NotificationLabel.Text = value; }
        }
    }
}
