/*
 * Code-behind that only loads its XAML markup on top of ScrollbarHiddenView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enterprise.Views.UserControls
{
	public partial class ScrollableTabView : ScrollbarHiddenView
    {
        public ScrollableTabView ()
		{
			InitializeComponent ();
		}
	}
}
