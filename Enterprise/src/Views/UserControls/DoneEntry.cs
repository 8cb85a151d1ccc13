/*
 * Entry subclass that adds no behaviour beyond the base constructor.
 */
using Enterprise.Views.UserControls;
using Xamarin.Forms;

namespace Enterprise.Views.UserControls
{
    public class DoneEntry : Entry
    {
        #region Constructor
        public DoneEntry() : base()
        {

        }
        #endregion
    }
}
