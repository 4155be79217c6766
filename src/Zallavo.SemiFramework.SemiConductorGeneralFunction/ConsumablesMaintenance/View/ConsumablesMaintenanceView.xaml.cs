/*
 * Code-behind that forwards the control's Loaded event and each button click directly to the
 * matching method of the view model held in DataContext.
 */
namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance.View
{
    using System.Windows;
    using System.Windows.Controls;
    using MwFramework.ManagerService;
    using Zallavo.SemiFramework.DefaultConfig;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance.ViewModel;

    /// <summary>
    /// ConsumablesMaintenanceView.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumablesMaintenanceView : UserControl
    {
        public ConsumablesMaintenanceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext is read on every event rather than cached, so a view model set after
        /// construction is still used. If DataContext is not a ConsumablesMaintenanceViewModel, the
        /// cast yields null and every handler below does nothing.
        /// </summary>
        private ConsumablesMaintenanceViewModel Page => this.DataContext as ConsumablesMaintenanceViewModel;

        private void UserControl_Loaded(object sender, RoutedEventArgs e) => this.Page?.viewLoad();

        private void AddButton_Click(object sender, RoutedEventArgs e) => this.Page?.AddButtonClick();

        private void DeleteButton_Click(object sender, RoutedEventArgs e) => this.Page?.DeleteButtonClick();

        private void ResetButton_Click(object sender, RoutedEventArgs e) => this.Page?.ResetConsumablesManitenancButtonClick();

        private void SaveButton_Click(object sender, RoutedEventArgs e) => this.Page?.btnSave();

        private void OKButton_Click(object sender, RoutedEventArgs e) => this.Page?.OKButtonClick();

        private void CancelButton_Click(object sender, RoutedEventArgs e) => this.Page?.CancelButtonClick();
    }

}
