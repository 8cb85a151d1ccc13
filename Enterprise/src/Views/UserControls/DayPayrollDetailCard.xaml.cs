using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.Models;

namespace Enterprise.Views.UserControls
{
    /// <summary>
    /// One day of an employee's payroll week, shown as a card.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayPayrollDetailCard : StackLayout
    {
        public DayPayrollDetailCard(PayrollDetailsPresentationModel.PresentationPayrollDetails details)
        {
            InitializeComponent();

            BindingContext = details;
        }
    }
}
