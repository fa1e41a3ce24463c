/*
 * Page control that only loads its XAML layout and adds no behaviour.
 */
namespace OutlookAddIn1.UserControls.Components
{
    using System.Windows.Controls;

    public partial class InvalidLicensePage : UserControl
    {
        public InvalidLicensePage()
        {
            InitializeComponent();
        }
    }
}
