using Xamarin.Forms;

namespace Enterprise.Views.UserControls
{
    // Hide the scroll bar for a list view
    public class ScrollbarHiddenListView : ListView
    {
        /// <summary>
        /// RecycleElement reuses row cells while scrolling instead of creating one per item.
        /// </summary>
        public ScrollbarHiddenListView() : base(ListViewCachingStrategy.RecycleElement)
        {
        }
    }
}
