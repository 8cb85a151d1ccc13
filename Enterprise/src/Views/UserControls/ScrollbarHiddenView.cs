using Xamarin.Forms;

namespace Enterprise.Views.UserControls
{
    // Hide the scroll bar on the embedded scroll view
    public class ScrollbarHiddenView : ScrollView
    {
    }
}
