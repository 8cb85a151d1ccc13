/*
 * Builds a header row for a sales list, with one tappable label per column name. The labels sit in
 * equal ColumnWidth columns plus a trailing 20-unit column, the same column shape
 * StoreDashboardRow gives each data row. Setting ColumnHeaders rebuilds the labels through the
 * property's change callback. Tapping a label sorts ItemsSource by the PresentationSalesObj
 * property that Constants.KPIPropertyNames maps that label to, then writes the sorted list back to
 * ItemsSource.
 */
using static Enterprise.Models.MobileSalesPresentationModel;
using Enterprise.Utils;
using System.Collections.Generic;
using System.Reflection;
using Utilities.UIHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enterprise.Views.UserControls
{
    public partial class ListViewHeader : Grid
    {
        /// <summary>
        /// The callback passes the control itself as the grid, so the labels become this Grid's own
        /// children.
        /// </summary>
        public static BindableProperty ColumnHeadersProperty =
         BindableProperty.Create("ColumnHeaders", typeof(List<string>), typeof(ListViewHeader), null, BindingMode.TwoWay,
             propertyChanged: (bindable, oldValue, newValue) => ((ListViewHeader)bindable).CreateHeaderLabels((Grid)bindable, (List<string>)newValue));

        /// <summary>
        /// TwoWay, so a list sorted by SortColumn and assigned here can flow back to the bound
        /// source.
        /// </summary>
        public static BindableProperty ItemsSourceProperty =
                    BindableProperty.Create("ItemsSource", typeof(List<PresentationSalesObj>), typeof(ListViewHeader), null, BindingMode.TwoWay);

        /// <summary>
        /// Header row whose column labels are rebuilt whenever ColumnHeaders changes.
        /// </summary>
        public ListViewHeader()
        {
            InitializeComponent();
            HeaderLabelsList.BindingContext = this;
            ItemsSourceList.BindingContext = this;
        }

        public List<string> ColumnHeaders
        {
            get { return (List<string>)GetValue(ColumnHeadersProperty); }
            // Labels are rebuilt by the property's change callback, for a binding as for this
            // setter. A null list throws in CreateHeaderLabels.
            set { SetValue(ColumnHeadersProperty, value); }
        }

        public List<PresentationSalesObj> ItemsSource
        {
            get { return (List<PresentationSalesObj>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// This plain property is read only when the headers are rebuilt. Set it before
        /// ColumnHeaders, because a later change does not resize columns that already exist.
        /// </summary>
        public GridLength ColumnWidth { get; set; }

        private void CreateHeaderLabels(Grid grid, List<string> headerLabels)
        {
            // Removes every existing child so that a new header list fully replaces the old one.
            grid.Children.Clear();
            SetColumnDefinitionCount(grid, headerLabels.Count);
            for (int i = 0, count = headerLabels.Count; i < count; i++)
            {
                Label label = CreateLabel(headerLabels[i]);
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, i);
                grid.Children.Add(label);
            }
        }

        private Label CreateLabel(string text)
        {
            Label label = new Label { Text = text, TextColor = Color.White, LineBreakMode = LineBreakMode.WordWrap };
            label.Style = (Style)Application.Current.Resources["centeredLabel"];
            // The lambda captures this label's text, so a tap sorts by this label's column.
            label.GestureRecognizers.Add(new TapGestureRecognizer((s, e) => SortColumn(text)));
            return label;
        }

        private void SetColumnDefinitionCount(Grid grid, int columns)
        {
            // A fresh collection drops the old column count. For example, three headers give three
            // ColumnWidth columns and a fourth column of width 20.
            grid.ColumnDefinitions = new ColumnDefinitionCollection();
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ColumnWidth });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
        }

        private void SortColumn(string label)
        {
            // Resolves the tapped header to a declared property of PresentationSalesObj. If no
            // such property exists, prop is null and nothing is sorted.
            var prop = typeof(PresentationSalesObj).GetTypeInfo().GetDeclaredProperty(Constants.KPIPropertyNames[label]);
            var propType = prop?.PropertyType;
            if (propType is not null)
            {
                // Only string, int and double properties are sorted; any other type leaves the
                // list unchanged.
                if (propType.Equals(typeof(string)) || propType.Equals(typeof(int)) || propType.Equals(typeof(double)))
                {
                    System.Func<PresentationSalesObj, object> selector;
                    if (propType.Equals(typeof(string)))
                    {
                        // For string properties the selector tries to turn each value into a
                        // double. This way "100" sorts after "90.44" instead of before it, as it
                        // would in a text comparison.
                        selector = new System.Func<PresentationSalesObj, object>(c =>
                        {
                            var value = c.GetType().GetTypeInfo().GetDeclaredProperty(Constants.KPIPropertyNames[label])
                                .GetValue(c);
                            double num;

                            // first try to convert to double in case of 90.44 (i.e. number)
                            // second try to convert to double in case of 90.44$(i.e. currency)
                            // third try to convert to double in case of 90.44% (i.e. percentage)
                            if (double.TryParse(value?.ToString(), out num))
                            {
                                return num;
                            }
                            else if (double.TryParse(value?.ToString(), System.Globalization.NumberStyles.Currency,
                                System.Globalization.CultureInfo.CurrentCulture, out num))
                            {
                                return num;
                            }
                            else if (double.TryParse(value?.ToString().TrimEnd('%'), out num))
                            {
                                return num;
                            }
                            // A string that none of the three parses accepts is returned as is, so
                            // it is compared as text.
                            return value;
                        });
                    }
                    else
                    {
                        selector = new System.Func<PresentationSalesObj, object>(c =>
                        {
                            return c.GetType().GetTypeInfo().GetDeclaredProperty(Constants.KPIPropertyNames[label])
                                .GetValue(c);
                        });
                    }

                    // The sorted result replaces ItemsSource through its bindable setter.
                    ItemsSource = ListHelper.SortByColumn(ItemsSource, selector, label, false);
                }
            }
        }
    }
}
