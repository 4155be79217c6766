// 替身：模拟欧姆龙PLC与机台（设备此处无法获得），按 CycleIssueDataMonitorNew 的调用实现两个接口。
// PLC拿到一个槽位(A/A1)的切割道后立即切完：发出切割道ID事件，X轴移到 MoveEndX，IsCutFinished 置位；停止后不再切割。
namespace SimulatedPlc
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.CutlineCycleIssue;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Data;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Interfaces;

    public class SimulatedCuttingPlc : ICuttingProgressStructControl, ICuttingProgressControl
    {
        private readonly CutlineDataBase[] _slots = new CutlineDataBase[2];
        private int _lastWrittenSlot;
        private CutlineDataBase _lastWrittenCutline;
        private volatile bool _isPaused;
        private volatile bool _isStopped;

        //PLC开始切割某切割道时的事件(切割道ID)
        public event CutProcessGoingIDEventHandler CutProcessGoingID;
        //暂停、停止
        public event CutProcessStatusEventHandler CutProcessStatusChanged;

        //报警信息(PLC故障)，不为空时槽位不可写入
        public string Alarm { get; set; }
        public double AxisXPosition { get; set; }
        public int CutLinesCount { get; private set; }
        public bool IsMonitoring { get; private set; }
        public bool IsProcessInteractionEnabled { get; private set; }
        public bool IsStopped => this._isStopped;
        //切割前、切割后操作的记录
        public List<CuttingStepResult> StepResults { get; } = new List<CuttingStepResult>();

        public void StartCutting() { }

        public void StopCutting()
        {
            this._isStopped = true;
            this.CutProcessStatusChanged?.Invoke(CutProcessStatus.Stop);
        }

        public void PauseCutting()
        {
            this._isPaused = true;
            this.CutProcessStatusChanged?.Invoke(CutProcessStatus.Pause);
        }

        public void ContinueCutting()
        {
            this._isPaused = false;
        }

        public void DataClear()
        {
            this._slots[0] = this._slots[1] = null;
        }

        public void ResetSignal()
        {
            this._isPaused = false;
            this._isStopped = false;
        }

        public void SetCutLinesCount(int totalCount)
        {
            this.CutLinesCount = totalCount;
        }

        public void SetCutLinesLayerCount() { }

        public void EnableProcessInteratcion(bool OnOff)
        {
            this.IsProcessInteractionEnabled = OnOff;
        }

        public void IssueGroupACutlineData(CutlineDataBase currentCutlineData)
        {
            this.Write(0, currentCutlineData);
        }

        public void IssueGroupA1CutlineData(CutlineDataBase currentCutlineData)
        {
            this.Write(1, currentCutlineData);
        }

        public void IssueGroupACutlineDataDone()
        {
            this.Cut(this._slots[0]);
        }

        public void IssueGroupA1CutlineDataDone()
        {
            this.Cut(this._slots[1]);
        }

        public bool OmronCheckIssueCutlineDataOK()
        {
            return this._lastWrittenCutline != null && this._slots[this._lastWrittenSlot] == this._lastWrittenCutline;
        }

        public bool IsCanIssueGroupACutlineData()
        {
            return this.Alarm == null;
        }

        public bool IsCanIssueGroupA1CutlineData()
        {
            return this.Alarm == null;
        }

        public void StartMonitor()
        {
            this.IsMonitoring = true;
        }

        public void StopMonitor()
        {
            this.IsMonitoring = false;
        }

        //切割道在下发完成时即已切完，无需等待
        public void WaitPLCCutDone() { }

        public double GetAxisXCurrentPosition()
        {
            return this.AxisXPosition;
        }

        public void SetCuttingSpeed() { }

        public void DoSomethingBeforeCut(CutlineDataBase currentCutlineData, out ICuttingProgressCheckResult checkResult)
        {
            checkResult = this.RecordStep("切割前操作", currentCutlineData);
        }

        public void DoSomethingAfterCut(CutlineDataBase currentCutlineData, out ICuttingProgressCheckResult checkResult)
        {
            checkResult = this.RecordStep("切割后操作", currentCutlineData);
        }

        public void CheckCutError()
        {
            if (this.Alarm != null)
                throw new Exception(this.Alarm);
        }

        //模拟PLC随时可以进行切割前后的操作
        public void WaitPLCanDoThingsWhileCut(int index) { }

        public void WaitCutFinished(CutlineDataBase currentCutlineData)
        {
            SpinWait.SpinUntil(() => currentCutlineData.IsCutFinished || this._isStopped, TimeSpan.FromSeconds(30));
        }

        public bool CheckPause(CutlineDataBase currentCutlineData)
        {
            return this._isPaused;
        }

        private void Write(int slot, CutlineDataBase cutline)
        {
            this._slots[slot] = cutline;
            this._lastWrittenSlot = slot;
            this._lastWrittenCutline = cutline;
        }

        private void Cut(CutlineDataBase cutline)
        {
            if (this._isStopped)
                return;

            //开始切割该切割道，事件中可能被暂停或停止
            this.CutProcessGoingID?.Invoke(cutline.CutlineId);
            if (this._isStopped)
                return;

            this.AxisXPosition = cutline.MoveEndX;
            cutline.IsCutFinished = true;
        }

        private CuttingStepResult RecordStep(string step, CutlineDataBase cutline)
        {
            var result = new CuttingStepResult { Step = step, CutlineId = cutline.CutlineId, CutlineInfo = cutline.CurrentCutlineInfo };
            this.StepResults.Add(result);
            return result;
        }
    }

    public class CuttingStepResult : ICuttingProgressCheckResult
    {
        public string Step { get; set; }
        public int CutlineId { get; set; }
        public string CutlineInfo { get; set; }

        public override string ToString()
        {
            return this.Step + " [" + this.CutlineId + "] " + this.CutlineInfo;
        }
    }
}
