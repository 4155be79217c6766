namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Tests
{
    using Xunit;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.GeneralFunctionException;

    public class CycleIssueDataMonitorTests
    {
        [Fact]
        public void LoadCutlinesWithoutListThrows()
        {
            var monitor = new CycleIssueDataMonitorNew(null, null, false);

            Assert.Throws<CutlineDataNotFoundException>(() => monitor.LoadCutlines(null));
        }
    }
}
