/*
 * Renders one store's sales figures as a single grid row. Setting SaleDataObj rebuilds the row
 * through its change callback. GetOrderedKPIValues reads, as strings, the value of every enabled
 * entry in App.SettingsConfigArray, in settings order. PopulateRow lays these values into
 * ColumnWidth columns, and a right-arrow image fills the trailing 20-unit column. CreateColumnView
 * shows the Weather setting as an image and colors selected figures red or green by their sign.
 */
using static Enterprise.Models.MobileSalesPresentationModel;
using Enterprise.Utils;
using System.Collections.Generic;
using System.Globalization;
using Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enterprise.Views.UserControls
{
    public partial class StoreDashboardRow : Grid
    {
        /// <summary>
        /// The callback passes the control as the grid, so the cells become this Grid's own
        /// children.
        /// </summary>
        public static BindableProperty SaleDataObjProperty =
         BindableProperty.Create("SaleDataObj", typeof(PresentationSalesObj), typeof(StoreDashboardRow), default(PresentationSalesObj), BindingMode.OneWay,
             propertyChanged: (bindable, oldValue, newValue) => ((StoreDashboardRow)bindable).PopulateRow((Grid)bindable, (PresentationSalesObj)newValue));

        /// <summary>
        /// Setting names whose values CreateColumnView colors by their sign.
        /// </summary>
        private readonly List<string> redGreenText = new() { "Net Sales", "Prev Wk Day %", "Same Wk LY %" };

        public StoreDashboardRow()
        {
            this.InitializeComponent();
            StoreObj.BindingContext = this;
        }

        public PresentationSalesObj SaleDataObj
        {
            get { return (PresentationSalesObj)GetValue(SaleDataObjProperty); }
            // The property's change callback rebuilds the row, for a binding as for this setter.
            set { SetValue(SaleDataObjProperty, value); }
        }

        /// <summary>
        /// This is read only when the row is rebuilt, so it must be set before SaleDataObj to take
        /// effect.
        /// </summary>
        public GridLength ColumnWidth { get; set; }

        private void PopulateRow(Grid grid, PresentationSalesObj obj)
        {
            grid.Children.Clear();
            List<string> orderedKpiValues = GetOrderedKPIValues(obj, App.SettingsConfigArray);
            SetColumnDefinitionCount(grid, orderedKpiValues.Count, ColumnWidth);
            // Example: if settings A and C are enabled and B is disabled, there are two values. A
            // goes to column 0, B is skipped, C goes to column 1, and j ends at 2.
            int j = 0;
            int actualIndex = 0;
            // j counts filled columns and actualIndex walks the settings, skipping disabled ones.
            for (j = 0; j < orderedKpiValues.Count; ++actualIndex)
            {
                if (App.SettingsConfigArray[actualIndex].Enabled)
                {
                    View columnView = CreateColumnView(orderedKpiValues[j], App.SettingsConfigArray, actualIndex);
                    Grid.SetRow(columnView, 0);
                    Grid.SetColumn(columnView, j);
                    grid.Children.Add(columnView);
                    ++j;
                }
            }
            // j now equals the value count, so the arrow lands in the extra 20-wide column.
            Image image = new Image();
            image.Source = "right_arrow.png";
            image.HeightRequest = 20;
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, j);
            grid.Children.Add(image);
        }

        private View CreateColumnView(string text, App.SettingsItem[] settingsArray, int index)
        {
            View view;
            // For Weather, the cell text itself is used as the image source.
            if (settingsArray[index].Name == "Weather")
            {
                view = new Image();
                Image image = (Image)view;
                image.Source = text;
                image.Style = (Style)Application.Current.Resources["centeredImage"];
            }
            else
            {
                view = new Label();
                Label label = (Label)view;
                label.Text = text;
                if (redGreenText.Contains(settingsArray[index].Name))
                {
                    // Trim strips '%' from both ends, so "-3.5%" parses to -3.5 and turns red,
                    // while zero and positive values turn green. If that parse fails, a currency
                    // string such as "$1,200" is parsed with the current culture. Text that
                    // neither parse accepts keeps the default color.
                    if (decimal.TryParse(text.Trim('%'), out var result))
                        label.TextColor = result < 0 ? (Color)Application.Current.Resources["red"] : (Color)Application.Current.Resources["green"];
                    else if (decimal.TryParse(text, NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out result))
                        label.TextColor = result < 0 ? (Color)Application.Current.Resources["red"] : (Color)Application.Current.Resources["green"];
                }
                label.FontSize = 14;
                label.Style = (Style)Application.Current.Resources["centeredLabel"];
            }
            return view;
        }

        private void SetColumnDefinitionCount(Grid grid, int columns, GridLength columnWidth)
        {
            grid.ColumnDefinitions = new ColumnDefinitionCollection();
            for (int index = 0; index < columns; ++index)
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = columnWidth });
            // Trailing fixed column for the arrow image.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 20 });
        }
        private List<string> GetOrderedKPIValues(PresentationSalesObj src, App.SettingsItem[] settingsArray)
        {
            var result = new List<string>();
            for (int i = 0, count = settingsArray.Length; i < count; i++)
            {
                // Disabled settings add nothing, which keeps the values aligned with the enabled
                // columns that PopulateRow walks.
                if (settingsArray[i].Enabled is true)
                {
                    try
                    {
                        object value = ReflectionHelper.GetNestedPropertyValue(src, Constants.KPIPropertyNames[settingsArray[i].Name]);
                        // A null value becomes an empty cell rather than being skipped.
                        result.Add(value is not null ? value.ToString() : string.Empty);
                    }
                    catch (System.Exception)
                    {
                        result.Add(string.Empty);
                        // On a failed lookup an empty cell is added and the later settings still
                        // follow, so each cell stays under its header.
                        continue;
                    }
                }
            }
            return result;
        }
    }
}
