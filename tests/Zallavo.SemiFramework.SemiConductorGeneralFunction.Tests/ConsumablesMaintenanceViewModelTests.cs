/*
 * Tests the consumables maintenance view model against a parameter held by the stub
 * ParameterManager. The constructor fills that parameter with two items, one counted in days and
 * one in hours, and each test builds a view model on the same manager. The tests check that
 * loading shows the elapsed time, that reset restarts only the selected item's timer, and that
 * Write saves a list a fresh manager reads back.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Tests
{
    using System;
    using System.Linq;
    using Xunit;
    using Zallavo.SemiFramework.DefaultConfig.Extends;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance.ViewModel;
    using ZallavoFramework.Core.Interfaces;

    public class ConsumablesMaintenanceViewModelTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own manager and its
        /// own freshly built list. GetParameter caches one object per type, so a view model given
        /// this manager that asks for this parameter type sees the same object the tests read
        /// through Items.
        /// </summary>
        private readonly ParameterManager _parameterManager = new ParameterManager();
        private readonly ConsumablesMaintenanceParameter _parameter;

        public ConsumablesMaintenanceViewModelTests()
        {
            // If an earlier Write left a file, GetParameter fills the parameter from it, but the
            // assignment below replaces that list, so no test depends on the file.
            this._parameter = this._parameterManager.GetParameter<ConsumablesMaintenanceParameter>();
            // The first item was last maintained two days ago and the second, which counts by
            // hours, three hours ago, so the load test expects 2 and 3.
            this._parameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem = new ObservableCollectionExtension<ConsumablesMaintenanceListItem>
            {
                new ConsumablesMaintenanceListItem { Index = 1, Item = "镜片", Setdays = 10, PreviousTime1 = DateTime.Now.AddDays(-2) },
                new ConsumablesMaintenanceListItem { Index = 2, Item = "滤芯", Recommend = 5, Setdays = 6, IsCalculateByDays = false, IsCalculateByHours = true, TimeUnit = "小时", PreviousTime1 = DateTime.Now.AddHours(-3) },
            };
        }

        private ConsumablesMaintenanceListItem[] Items => this._parameter.ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem.ToArray();

        [Fact]
        public void ViewLoadShowsPassedDaysOrHours()
        {
            new ConsumablesMaintenanceViewModel(this._parameterManager).viewLoad();

            // The precision of 2 rounds both values to two decimals, so the few milliseconds
            // between setup and load don't affect the result.
            Assert.Equal(2, this.Items[0].Passeddays, 2);
            Assert.Equal(3, this.Items[1].Passeddays, 2);
        }

        [Fact]
        public void ResetRestartsTheSelectedConsumablesTimer()
        {
            // Index 1 selects the second item, which is counted in hours.
            var viewModel = new ConsumablesMaintenanceViewModel(this._parameterManager) { ConsumablesManitenanceListSelectedIndex = 1 };
            viewModel.viewLoad();

            viewModel.ResetConsumablesManitenancButtonClick();

            // After reset, PreviousTime1 is expected to be within the last five seconds and the
            // count to be zero, while the unselected first item keeps its two days.
            Assert.InRange(this.Items[1].PreviousTime1, DateTime.Now.AddSeconds(-5), DateTime.Now);
            Assert.Equal(0, this.Items[1].Passeddays);
            Assert.Equal(2, this.Items[0].Passeddays, 2);
        }

        [Fact]
        public void WrittenParameterComesBackFromANewParameterManager()
        {
            // The stub serializes the whole parameter to
            // Parameter/ConsumablesMaintenanceParameter.xml beside the test binaries. A new
            // manager starts with an empty cache, so it creates a fresh instance and fills it from
            // that file with Copy.
            this._parameter.Write();

            var loaded = new ParameterManager().GetParameter<ConsumablesMaintenanceParameter>().ConsumablesMaintenanceItem.ConsumablesMaintenanceListItem;

            // Anonymous objects compare field by field, and Assert.Equal on sequences also checks
            // order, so the items must come back in the same order with these settings.
            Assert.Equal(
                this.Items.Select(i => new { i.Index, i.Item, i.Recommend, i.Setdays, i.PreviousTime1, i.IsCalculateByDays, i.IsCalculateByHours, i.TimeUnit }),
                loaded.Select(i => new { i.Index, i.Item, i.Recommend, i.Setdays, i.PreviousTime1, i.IsCalculateByDays, i.IsCalculateByHours, i.TimeUnit }));
        }
    }
}
