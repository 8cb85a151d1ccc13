/*
 * Entry subclass that adds no members and behaves exactly as Entry.
 */
using Xamarin.Forms;

namespace Enterprise.Views.UserControls
{
    public class NextEntry : Entry
    {
    }
}
