namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using SimulatedPlc;
    using Xunit;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Data;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.GeneralFunctionException;

    public class CycleIssueDataMonitorTests
    {
        private readonly SimulatedCuttingPlc _plc = new SimulatedCuttingPlc();
        private readonly CycleIssueDataMonitorNew _monitor;
        private readonly List<CutlineDataBase> _cutlines;
        private readonly List<int> _cutIds = new List<int>();

        public CycleIssueDataMonitorTests()
        {
            // The one simulated PLC is passed as both constructor arguments, so slot writes, waits
            // and step records all land on the same object.
            this._monitor = new CycleIssueDataMonitorNew(this._plc, this._plc);
            this._cutlines = Enumerable.Range(0, 5).Select(i => (CutlineDataBase)new Cutline
            {
                CutlineId = i,
                CurrentCutlineInfo = "line " + i,
                MoveStartX = i * 10,
                MoveEndX = i * 10 + 5,
                IsNeedDoSomethingBeforeCut = i == 1,
                IsNeedDoSomethingAfterCut = i == 2 || i == 3,
            }).ToList();
            this._monitor.LoadCutlines(this._cutlines);
            // Handlers run in the order they were subscribed, so an ID is recorded here before any
            // pause or stop handler that a test adds later.
            this._plc.CutProcessGoingID += id => this._cutIds.Add(id);
        }

        [Fact]
        public void LoadCutlinesWithoutListThrows()
        {
            // There is no PLC here at all. Loading a null list is expected to throw
            // CutlineDataNotFoundException.
            var monitor = new CycleIssueDataMonitorNew(null, null, false);

            Assert.Throws<CutlineDataNotFoundException>(() => monitor.LoadCutlines(null));
        }

        [Fact]
        public void StartCuttingCutsEveryLineInOrderWithItsSteps()
        {
            var result = this._monitor.StartCutting(out var endIndex, out var cuttingResult);

            Assert.True(result);
            Assert.Equal(4, endIndex);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, this._cutIds);
            Assert.True(this._cutlines.All(c => c.IsCutFinished));
            Assert.Equal(new[] { "切割前操作 1", "切割后操作 2", "切割后操作 3" }, this._plc.StepResults.Select(r => r.Step + " " + r.CutlineId));
            Assert.Same(this._plc.StepResults.Last(), cuttingResult);
        }

        [Fact]
        public void PauseThenResumeFromEndIndexCutsEachLineOnce()
        {
            this._plc.CutProcessGoingID += id => { if (id == 1) this._monitor.PauseCutting(); };

            Assert.True(this._monitor.StartCutting(out var endIndex, out _));
            Assert.Equal(2, endIndex);
            Assert.Equal(new[] { 0, 1 }, this._cutIds);

            Assert.True(this._monitor.StartCutting(out endIndex, out _, endIndex));
            Assert.Equal(4, endIndex);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, this._cutIds);
        }

        [Fact]
        public void StopEndsTheRunAtTheFirstUncutLine()
        {
            this._plc.CutProcessGoingID += id => { if (id == 2) this._monitor.StopCutting(); };

            this._monitor.StartCutting(out var endIndex, out _);

            Assert.Equal(2, endIndex);
            Assert.DoesNotContain(this._cutlines.Skip(2), c => c.IsCutFinished);
        }

        [Fact]
        public void PlcAlarmEndsTheRunWithFalseAndStopsThePlc()
        {
            // Any non-null Alarm makes both IsCanIssue checks return false and makes CheckCutError
            // throw. The run is expected to return false at index 0, with the PLC stopped and no
            // line started.
            this._plc.Alarm = "PLC故障";

            Assert.False(this._monitor.StartCutting(out var endIndex, out _));
            Assert.Equal(0, endIndex);
            Assert.True(this._plc.IsStopped);
            Assert.Empty(this._cutIds);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(-1)]
        public void ReplanCutlinesPathTrimsOverlapsAndStartsFromTheAxis(int direction)
        {
            var cutlines = new List<CutlineDataBase>
            {
                new Cutline { MoveStartX = 0, MoveEndX = 100 * direction },
                new Cutline { MoveStartX = 95 * direction, MoveEndX = 200 * direction },
            };
            this._plc.AxisXPosition = 10 * direction;

            this._monitor.ReplanCutlinesPath(cutlines);

            Assert.Equal(new double[] { 10 * direction, 95 * direction, 95 * direction, 200 * direction }, cutlines.SelectMany(c => new[] { c.MoveStartX, c.MoveEndX }));
        }

        [Fact]
        public void CalculateAccDecDistanceAddsTheOffsets()
        {
            // These five inputs are expected to give an accdistance of 11 and a decdistance of
            // 4.5, compared to six decimal places.
            this._monitor.CalculateAccDecDistanceJudgeCutRepeat(10, 5, 20, 1, 2, out var accdistance, out var decdistance);

            Assert.Equal(11, accdistance, 6);
            Assert.Equal(4.5, decdistance, 6);
        }

        /// <summary>
        /// Adds nothing to CutlineDataBase; it gives the tests a concrete type to create cutlines
        /// with.
        /// </summary>
        private class Cutline : CutlineDataBase
        {
        }
    }
}
