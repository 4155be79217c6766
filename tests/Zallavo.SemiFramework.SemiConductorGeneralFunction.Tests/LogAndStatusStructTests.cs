/*
 * Holds two test classes. The first checks that CutlineCycleIssueLogHelper writes through the log
 * stub to Log/<module>.log only when its flag is true. The second checks that StatusStructBase
 * forwards PropertyChanged events from the wrapped PLC status object only between
 * AttachHookMonitor and ReleaseHookMonitor, and that attaching twice still forwards each event
 * only once.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Tests
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using Xunit;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Data;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Log;

    public class CutlineCycleIssueLogHelperTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WritesToTheModuleLogOnlyWhenAsked(bool needLogWrite)
        {
            // The module name ends in True or False, so the two cases write to different files.
            var module = "LogHelperTest" + needLogWrite;
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", module + ".log");
            // Removes any file left by an earlier run, so the check below sees only this call's
            // output.
            File.Delete(file);

            new CutlineCycleIssueLogHelper(needLogWrite, module).LogInfo("切割道日志");

            // With the flag false, either no file exists or it lacks the line.
            Assert.Equal(needLogWrite, File.Exists(file) && File.ReadAllText(file).Contains("切割道日志"));
        }
    }

    public class StatusStructBaseTests
    {
        [Fact]
        public void ForwardsPlcPropertyChangesOnlyWhileAttached()
        {
            // Stands in for the PLC status object whose PropertyChanged events the status struct
            // forwards.
            var omronStatus = new OmronStatus();
            var statusStruct = new StatusStruct(omronStatus);
            var forwarded = new List<string>();
            statusStruct.PropertyChanged += (sender, e) => forwarded.Add(e.PropertyName);

            statusStruct.Attach();
            // The second Attach is expected not to add another forwarding, since one raise must
            // yield exactly one entry.
            statusStruct.Attach();
            omronStatus.Raise("CutDone");
            statusStruct.Release();
            // CutPause is one of the declared signal names, yet after Release it is expected not
            // to be forwarded.
            omronStatus.Raise("CutPause");

            Assert.Equal(new[] { "CutDone" }, forwarded);
        }

        private class OmronStatus : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public void Raise(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private class StatusStruct : StatusStructBase
        {
            public StatusStruct(INotifyPropertyChanged omronStatusStruct) : base(omronStatusStruct) { }

            public override string CutPauseSignalName => "CutPause";
            public override string CutStopSignalName => "CutStop";
            public override string CutDoneSignalName => "CutDone";
            public override string CutGoingIDSignalName => "CutGoingID";
            public override string CutFinishIDSignalName => "CutFinishID";
            public override string CutDataRequestASignalName => "CutDataRequestA";
            public override string CutDataRequestA1SignalName => "CutDataRequestA1";

            /// <summary>
            /// Always null; the test only records which property names arrive.
            /// </summary>
            public override object GetPropertyValue(string propertyName) => null;

            /// <summary>
            /// Exposes the protected hook methods so the test can call them directly.
            /// </summary>
            public void Attach() => this.AttachHookMonitor();

            public void Release() => this.ReleaseHookMonitor();
        }
    }
}
