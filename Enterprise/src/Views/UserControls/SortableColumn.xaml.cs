/*
 * Column header that exposes bindable Text and ColumnCommand properties, both two-way by default,
 * for the named XAML children that InitializeComponent creates to bind against.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enterprise.Views.UserControls
{
	public partial class SortableColumn : StackLayout
	{
		public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text),
			typeof(string),
			typeof(SortableColumn),
			string.Empty,
			BindingMode.TwoWay);

		public string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public static BindableProperty ColumnCommandProperty = BindableProperty.Create(nameof(ColumnCommand),
			typeof(ICommand),
			typeof(SortableColumn),
			null,
			BindingMode.TwoWay);

		public ICommand ColumnCommand
		{
			get => (ICommand)GetValue(ColumnCommandProperty);
			set => SetValue(ColumnCommandProperty, value);
		}

		public SortableColumn()
		{
			InitializeComponent();
			// This must come after InitializeComponent, which creates these named elements.
			// Pointing them at the control itself makes their bindings resolve against Text and
			// ColumnCommand, not against an inherited context.
			RootTapGesture.BindingContext = this;
			ColumnLabel.BindingContext = this;
		}
	}
}
