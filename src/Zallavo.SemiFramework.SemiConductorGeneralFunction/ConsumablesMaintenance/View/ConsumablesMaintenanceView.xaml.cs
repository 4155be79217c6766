namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance.View
{
    using System.Windows;
    using System.Windows.Controls;
    using MwFramework.ManagerService;
    using Zallavo.SemiFramework.DefaultConfig;

    /// <summary>
    /// ConsumablesMaintenanceView.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumablesMaintenanceView : UserControl
    {
        public ConsumablesMaintenanceView()
        {
            InitializeComponent();
        }
    }

}
