/*
 * Internal card contract: header text and height, content text, text color, visibility and size
 * requests. IsVisible, WidthRequest and HeightRequest match Xamarin.Forms VisualElement property
 * names, so a Forms view can satisfy them through inherited members.
 */
using Xamarin.Forms;

namespace Enterprise.Views.UserControls.StoreDetailCards
{
    internal interface IStoreDetailCard
    {
        string HeaderText { get; set; }
        double HeaderHeight { get; set; }
        string ContentText { get; set; }
        Color TextColor { get; set; }
        bool IsVisible { get; set; }
        double WidthRequest { get; set; }
        double HeightRequest { get; set; }
    }
}
