/*
 * Runs a cutting job by passing cut line records to a controller in index order, alternating
 * between write groups A and A1 and waiting for each line to be cut before the next. LoadCutlines
 * must be called first. StartCutting then walks the loaded records from a start index, writing
 * each on a background task while the caller waits for the cut. The struct control handles
 * signals, writes and monitoring; the progress control handles waits, pause and error checks, and
 * optional before-cut and after-cut work. PauseCutting and StopCutting only act during a run,
 * setting flags that the loop reads as it goes.
 */
namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue
{
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.GeneralFunctionException;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Interfaces;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Log;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Data;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System;

    public class CycleIssueDataMonitorNew
    {
        /// <summary>
        /// Supplies signal resets, group A and A1 writes, the X axis position and progress
        /// monitoring.
        /// </summary>
        ICuttingProgressStructControl _cuttingProgressStructControl;

        /// <summary>
        /// Supplies blocking waits, pause and error checks, and the optional before-cut and
        /// after-cut operations.
        /// </summary>
        ICuttingProgressControl _cuttingProgressControl;

        CutlineCycleIssueLogHelper _cutlineCycleIssueLogHelper;

        /// <summary>
        /// Keyed by position in the list passed to LoadCutlines, so the keys run 0..n-1 and
        /// StartCutting can walk them with a counter; the field stays null until LoadCutlines is
        /// first called.
        /// </summary>
        Dictionary<int, CutlineDataBase> _cutlineDataBaseDictionary;

        //切割道下发总数量
        private int _cutlinesTotalCount = -1;
        //切割道下发计数器
        private int _issueCutDataCounter = 0;

        /// <summary>
        /// Holds the latest answer on whether group A or A1 may be written. StartCutting overwrites
        /// it on every attempt and clears it as soon as the group is taken, so it is a last
        /// reading, not a lock.
        /// </summary>
        public bool IsCanWriteA { get; set; } = true;
        public bool IsCanWriteA1 { get; set; } = true;

        //开始切割标识
        private bool _isStartCutting = false;
        //暂停切割标识
        private bool _isPauseCutting = false;
        //停止切割标识
        private bool _isStopCutting = false;

        /// <summary>
        /// needLogWrite and logModule go only to the log helper; both controls are stored as given.
        /// </summary>
        public CycleIssueDataMonitorNew(ICuttingProgressStructControl cuttingProgressStructControl, ICuttingProgressControl cuttingProgressControl, bool needLogWrite = true, string logModule = "Process")
        {
            _cuttingProgressStructControl = cuttingProgressStructControl;
            _cuttingProgressControl = cuttingProgressControl;
            _cutlineCycleIssueLogHelper = new CutlineCycleIssueLogHelper(needLogWrite, logModule);
        }

        public void LoadCutlines(List<CutlineDataBase> cutlineDataList)
        {
            // The dictionary is replaced before the null check, so a null list leaves it empty
            // rather than keeping the previous records.
            _cutlineDataBaseDictionary = new Dictionary<int, CutlineDataBase>();
            if (cutlineDataList == null)
            {
                throw new CutlineDataNotFoundException();
            }

            // List positions become keys, so the order of the records here is the cutting order.
            for (int i = 0; i < cutlineDataList.Count; i++)
            {
                _cutlineDataBaseDictionary.Add(i, cutlineDataList[i]);
            }
        }

        public void ReplanCutlinesPath(List<CutlineDataBase> cutlineDataList)
        {
            // Adjusts each record's move range in place, in list order, so consecutive lines do
            // not overlap. Each pass sees its predecessor's already adjusted end. The list must
            // not be null.
            for (int i = 0; i < cutlineDataList.Count; i++)
            {
                double startx = cutlineDataList[i].MoveStartX;
                double endx = cutlineDataList[i].MoveEndX;

                // When startx < endx the line moves toward larger X; equal values take the else
                // branch and its mirrored rules.
                if (startx < endx)
                {
                    if (i < cutlineDataList.Count - 1)
                    {
                        // For a forward line, the end is pulled back so it does not pass the next
                        // line's start. Example: 0→10 followed by 8→20 gives the first line an end
                        // of 8.
                        if (endx > cutlineDataList[i + 1].MoveStartX)
                        {
                            endx = cutlineDataList[i + 1].MoveStartX;
                        }
                    }

                    if (i - 1 >= 0)
                    {
                        var endxValue = cutlineDataList[i - 1].MoveEndX;
                        // The start is pushed forward to the previous line's end when that end
                        // lies further along.
                        if (endxValue > startx)
                        {
                            startx = endxValue;
                        }
                    }
                    else
                    {
                        // For the first line, the current X axis position plays the role of the
                        // previous end. Example continued: with the axis at 2, the first line
                        // becomes 2→8.
                        var currentXPosition = _cuttingProgressStructControl.GetAxisXCurrentPosition();
                        if (currentXPosition > startx)
                        {
                            startx = currentXPosition;
                        }
                    }
                }
                else
                {
                    // For a reverse line, the end is raised to the next line's start when it lies
                    // below it. The start is lowered to the previous line's end, or to the axis
                    // position for the first line, when those lie below it.
                    if (i < cutlineDataList.Count - 1)
                    {
                        if (endx < cutlineDataList[i + 1].MoveStartX)
                        {
                            endx = cutlineDataList[i + 1].MoveStartX;
                        }
                    }

                    if (i - 1 >= 0)
                    {
                        var endxValue = cutlineDataList[i - 1].MoveEndX;
                        if (endxValue < startx)
                        {
                            startx = endxValue;
                        }
                    }
                    else
                    {
                        var currentXPosition = _cuttingProgressStructControl.GetAxisXCurrentPosition();
                        if (currentXPosition < startx)
                        {
                            startx = currentXPosition;
                        }
                    }
                }

                // Writing back at the end of each pass is what lets the next pass read this line's
                // adjusted MoveEndX.
                cutlineDataList[i].MoveStartX = startx;
                cutlineDataList[i].MoveEndX = endx;
            }
        }

        /// <summary>
        /// 计算加速段与减速段的行进距离
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="acc"></param>
        /// <param name="dec"></param>
        public void CalculateAccDecDistanceJudgeCutRepeat(double speed, double acc, double dec, double accdistanceOffset, double decdistanceOffset, out double accdistance, out double decdistance)
        {
            // Each result reduces to speed squared over twice the rate, plus its offset. Example:
            // speed 100 and acc 1000 give accTime 0.1 and accdistance 1000*0.01/2 = 5, plus
            // accdistanceOffset. A zero rate gives an infinite or NaN double, not an exception.
            accdistance = 0;
            decdistance = 0;

            //加速到目标速度需要的时间
            var accTime = speed / acc;
            //减速到目标速度需要的时间
            var decTime = speed / dec;

            //从静止状态加速到目标速度过程中走过的距离 0.5 * acc * t^2 V0等于0
            accdistance = acc * accTime * accTime / 2.0 + accdistanceOffset;
            //从目标速度减速到静止状态过程中走过的距离
            decdistance = dec * decTime * decTime / 2.0 + decdistanceOffset;
        }

        /// <summary>
        /// 开始切割
        /// </summary>
        /// <param name="endIndex">切割结束时的切割道index</param>
        /// <param name="cuttingResult">切割前后做的特殊操作结果</param>
        /// <param name="startIndex">开始切割的index，默认是0即从头开始切</param>
        /// <returns>整个切割流程是否完成</returns>
        public bool StartCutting(out int endIndex, out ICuttingProgressCheckResult cuttingResult, int startIndex = 0)
        {
            // Both outputs are assigned first so that every return path, including the outer
            // catch, leaves them set. The flags are reset so a pause or stop left over from an
            // earlier run does not end this one at once.
            endIndex = -1;
            cuttingResult = default;
            _isStartCutting = true;
            _isPauseCutting = false;
            _isStopCutting = false;

            // Becomes false only when a pass throws. Breaks caused by stop or pause leave it true,
            // so endIndex, not the return value, shows how far the run got.
            var result = true;
            try
            {
                //重新赋值切割序列下发计数器
                _issueCutDataCounter = startIndex;
                //重新赋值切割道的总数
                _cutlinesTotalCount = _cutlineDataBaseDictionary.Count - startIndex;

                // Setup order before the loop: reset signals, clear old data, send the line count,
                // layer count and speed, then start. The count is the number of lines left from
                // startIndex; for example, 10 loaded with startIndex 3 gives 7.
                _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】切割相关信号复位");
                //切割进行中
                _cuttingProgressStructControl.ResetSignal();

                //切割状态监听清除历史记录
                _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】清除历史数据");
                _cuttingProgressStructControl.DataClear();

                //切割道数量
                _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】设置切割道数量:" + _cutlinesTotalCount);
                _cuttingProgressStructControl.SetCutLinesCount(_cutlinesTotalCount);

                //设定层数
                _cuttingProgressStructControl.SetCutLinesLayerCount();

                //切割速度
                _cuttingProgressStructControl.SetCuttingSpeed();

                //开始切割
                _cuttingProgressStructControl.StartCutting();

                // These are the write tasks for the lines issued through A and A1 in the current
                // pass; they are kept so their results can be checked after the cut waits.
                Task<bool> currentIssueDataTask = null;
                Task<bool> nextIssueDataTask = null;

                //切割
                CutlineDataBase currentCutlineData = null;
                // TryGetValue sets these to null when the counter passes the last key, and that is
                // what skips the A1 half and its final check on the last pass.
                CutlineDataBase nextCutlineData = null;

                // Each pass handles up to two lines, first through group A and then through A1,
                // and advances the counter once for each line actually issued.
                while (_issueCutDataCounter < _cutlineDataBaseDictionary.Count)
                {
                    // Any exception in a pass lands in the inner catch, which stops cutting and
                    // ends the loop with result false.
                    try
                    {
                        //第一次切割的时候需要启动监听事件用于实时更新切割道进度
                        if (_issueCutDataCounter == startIndex)
                            _cuttingProgressStructControl.StartMonitor();

                        //触发停止信号的时候直接退出全部切割流程
                        if (_isStopCutting)
                            break;

                        _cutlineDataBaseDictionary.TryGetValue(_issueCutDataCounter, out currentCutlineData);
                        // A null record skips the A half without advancing the counter.
                        if (currentCutlineData != null)
                        {
                            //暂停切割流程
                            if (_isPauseCutting)
                            {
                                // A pause ends the run only if CheckPause returns true; otherwise
                                // the line is issued as usual.
                                if (_cuttingProgressControl.CheckPause(currentCutlineData))
                                {
                                    break;
                                }
                            }

                            //如果是切割前操作
                            if (currentCutlineData.IsNeedDoSomethingBeforeCut)
                            {
                                // Before-cut work first waits using the previous line's index
                                // (counter - 1). Its result overwrites cuttingResult, so the out
                                // value holds the result of the last operation that ran.
                                _cuttingProgressControl.WaitPLCanDoThingsWhileCut(_issueCutDataCounter - 1);
                                _cuttingProgressControl.DoSomethingBeforeCut(currentCutlineData, out cuttingResult);
                            }

                            // Up to three attempts are made. Each attempt reads whether group A
                            // may be written; a refusal waits 50 ms and asks for a cut error check
                            // before the next read.
                            var retryCountA = 3;
                            for (; retryCountA > 0; retryCountA--)
                            {
                                //1、OMRON循环数组A写入状态确认（写入之前读取标志位进行再次确认）
                                IsCanWriteA = _cuttingProgressStructControl.IsCanIssueGroupACutlineData();
                                if (IsCanWriteA)
                                {
                                    // The write starts on a background task, so the data write and
                                    // WaitCutFinished below run at the same time; the task's
                                    // result is read only later.
                                    IsCanWriteA = false;
                                    //2、写入切割道数据，数据下发完成标识为true且数据无误之后，填入需要切割的数据，听过标识位告诉PLC可以读取了并且等待PLC读取
                                    currentIssueDataTask = IssueData(currentCutlineData, CycleIsssueGroupName.A);

                                    _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】开始切割");

                                    //3、等待A组切割道全部切割完毕
                                    _cuttingProgressControl.WaitCutFinished(currentCutlineData);
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(50);
                                    _cutlineCycleIssueLogHelper.LogInfo("循环数组A无法写入，检查切割错误");
                                    _cuttingProgressControl.CheckCutError();
                                }
                            }

                            // A successful attempt breaks out with the count still above zero, so
                            // zero here means every attempt was refused.
                            if (retryCountA <= 0)
                                throw new System.Exception("重试下发A组数据5次失败");

                            //如果是切割后操作
                            if (currentCutlineData.IsNeedDoSomethingAfterCut)
                            {
                                //5、等待A组切割完成之后做A组切割完成之后的操作
                                if (currentIssueDataTask.Result)
                                {
                                    // After-cut work first blocks on the write task. It waits
                                    // using the current counter, which still holds this line's
                                    // index because the increment comes afterwards.
                                    _cuttingProgressControl.WaitPLCanDoThingsWhileCut(_issueCutDataCounter);
                                    _cuttingProgressControl.DoSomethingAfterCut(currentCutlineData, out cuttingResult);
                                }
                                else
                                {
                                    throw new System.Exception("下发数据A读取确认失败");
                                }
                            }

                            //一个切割道完成
                            _issueCutDataCounter++;
                        }

                        // The counter already points past the line just issued, so this reads the
                        // following line for group A1.
                        _cutlineDataBaseDictionary.TryGetValue(_issueCutDataCounter, out nextCutlineData);
                        if (nextCutlineData != null)
                        {
                            //暂停切割流程
                            if (_isPauseCutting)
                            {
                                if (_cuttingProgressControl.CheckPause(nextCutlineData))
                                {
                                    break;
                                }
                            }

                            //如果是切割前操作
                            if (nextCutlineData.IsNeedDoSomethingBeforeCut)
                            {
                                _cuttingProgressControl.WaitPLCanDoThingsWhileCut(_issueCutDataCounter - 1);
                                _cuttingProgressControl.DoSomethingBeforeCut(nextCutlineData, out cuttingResult);
                            }

                            // The A1 half mirrors the A half step for step, using the A1
                            // availability check, write and messages.
                            var retryCountA1 = 3;
                            for (; retryCountA1 > 0; retryCountA1--)
                            {
                                //1、OMRON循环数组A1写入状态确认（写入之前读取标志位进行再次确认）
                                IsCanWriteA1 = _cuttingProgressStructControl.IsCanIssueGroupA1CutlineData();
                                if (IsCanWriteA1)
                                {
                                    IsCanWriteA1 = false;
                                    //2、PLC读取A组切割道之后输入写A1组切割道，写入切割道数据，数据下发完成标识为true且数据无误之后，告诉PLC可以读取了并且等待PLC读取
                                    nextIssueDataTask = IssueData(nextCutlineData, CycleIsssueGroupName.A1);

                                    _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】开始切割");

                                    //3、等待A1组切割道全部切割完毕
                                    _cuttingProgressControl.WaitCutFinished(nextCutlineData);
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(50);
                                    _cutlineCycleIssueLogHelper.LogInfo("循环数组A1无法写入，检查切割错误");
                                    _cuttingProgressControl.CheckCutError();
                                }
                            }

                            if (retryCountA1 <= 0)
                                throw new System.Exception("重试下发A1组数据5次失败");

                            //如果是切割后操作
                            if (nextCutlineData.IsNeedDoSomethingAfterCut)
                            {
                                //4、等待A1组切割完成之后做A1组切割完成之后的操作
                                if (nextIssueDataTask.Result)
                                {
                                    _cuttingProgressControl.WaitPLCanDoThingsWhileCut(_issueCutDataCounter);
                                    _cuttingProgressControl.DoSomethingAfterCut(nextCutlineData, out cuttingResult);
                                }
                                else
                                {
                                    throw new System.Exception("下发数据A1读取确认失败");
                                }
                            }

                            //一个切割道完成
                            _issueCutDataCounter++;
                        }

                        // Lines without after-cut work have not had their write task checked yet.
                        // These blocks wait on those results now and fail the pass if a write was
                        // not confirmed.
                        if (currentCutlineData != null)
                        {
                            if (!currentCutlineData.IsNeedDoSomethingAfterCut)
                            {
                                if (!currentIssueDataTask.Result)
                                {
                                    throw new System.Exception("下发数据A读取确认失败");
                                }
                            }
                        }

                        if (nextCutlineData != null)
                        {
                            if (!nextCutlineData.IsNeedDoSomethingAfterCut)
                            {
                                if (!nextIssueDataTask.Result)
                                {
                                    throw new System.Exception("下发数据A1读取确认失败");
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        result = false;

                        //因为切割出错导致方法中断
                        _cutlineCycleIssueLogHelper.LogInfo("切割过程发生错误：" + e.ToString());
                        // Tells the controller to stop before the loop is left; the code after the
                        // loop still runs.
                        _cuttingProgressStructControl.StopCutting();
                        break;
                    }
                }

                // Reached after every loop exit, including stop, pause and errors, and waits for
                // the controller to report the cut done.
                _cuttingProgressStructControl.WaitPLCCutDone();

                //判断全部是否切割完成
                if (_cutlineDataBaseDictionary.Count > 0)
                {
                    // Scans from startIndex for the first record whose IsCutFinished is false and
                    // reports its index; if all are finished, endIndex is the last index. Example:
                    // with 5 records, start 0, and records 0-2 finished but 3 not, endIndex is 3.
                    // With no records, or with startIndex at or past the end, endIndex stays -1.
                    // This class never sets IsCutFinished.
                    var isAllFinished = true;
                    for (int i = startIndex; i < _cutlineDataBaseDictionary.Count; i++)
                    {
                        isAllFinished = isAllFinished && _cutlineDataBaseDictionary[i].IsCutFinished;
                        if (!isAllFinished)
                        {
                            endIndex = i;
                            break;
                        }

                        if (i == _cutlineDataBaseDictionary.Count - 1)
                            endIndex = _cutlineDataBaseDictionary.Count - 1;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Catches failures outside a pass, such as a call before LoadCutlines or an error
                // in setup, the final wait or the scan; endIndex keeps whatever value it had.
                _cutlineCycleIssueLogHelper.LogInfo("切割过程发生错误：" + e.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit, so later PauseCutting and StopCutting calls are ignored, and
                // StopMonitor is called even if monitoring never started.
                _isStartCutting = false;
                _cuttingProgressStructControl.StopMonitor();
            }
        }

        /// <summary>
        /// 暂停切割
        /// </summary>
        public void PauseCutting()
        {
            // Ignored unless a run is active. The loop reads the flag before each line and ends
            // only if CheckPause confirms.
            if (!_isStartCutting)
                return;

            _isPauseCutting = true;
            //切割暂停
            _cuttingProgressStructControl.PauseCutting();
        }

        /// <summary>
        /// 停止切割
        /// </summary>
        public void StopCutting()
        {
            // Ignored unless a run is active. The loop sees the flag at the top of its next pass,
            // so waits already under way in the current pass finish first.
            if (!_isStartCutting)
                return;

            _isStopCutting = true;
            //切割停止
            _cuttingProgressStructControl.StopCutting();
        }

        /// <summary>
        /// 循环数组切割之下发切割数据
        /// </summary>
        /// <param name="currentCutlineData">切割数据</param>
        /// <param name="cycleIssueGroupName">循环组名称</param>
        /// <returns>是否下发完成</returns>
        private async Task<bool> IssueData(CutlineDataBase currentCutlineData, CycleIsssueGroupName cycleIssueGroupName)
        {
            // The whole write runs inside Task.Run, and every exception is caught and logged, so
            // the task completes with false rather than faulting.
            return await Task.Run<bool>(() =>
            {
                try
                {
                    _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】【组:" + cycleIssueGroupName.ToString() + "】【切割道ID:" + currentCutlineData.CutlineId + "】数据开始下发");
                    if (cycleIssueGroupName == CycleIsssueGroupName.A)
                    {
                        //下发切割数据(与当前待下发的切割数据进行校验)
                        _cuttingProgressStructControl.IssueGroupACutlineData(currentCutlineData);

                        //标识位允许读取
                        var retry = 0;
                        // retry takes the values 0 through 5 before the break, so the confirmation
                        // check runs up to six times with no delay between reads. A confirmed
                        // write signals the group done and returns true.
                        while (true)
                        {
                            if (retry > 5)
                                break;

                            //读取到已经下发的切割数据（循环读取直到循环数组中已经下发的切割数据与当前正在下发的切割数据相同）
                            if (_cuttingProgressStructControl.OmronCheckIssueCutlineDataOK())
                            {
                                _cuttingProgressStructControl.IssueGroupACutlineDataDone();

                                _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】【组:" + cycleIssueGroupName.ToString() + "】【切割道ID:" + currentCutlineData.CutlineId + "】数据下发完成");
                                return true;
                            }

                            retry++;
                        }
                    }
                    else
                    {
                        //下发切割数据(与当前待下发的切割数据进行校验)
                        _cuttingProgressStructControl.IssueGroupA1CutlineData(currentCutlineData);

                        //标识位允许读取
                        var retry = 0;
                        // Same as group A, but written and signalled through the A1 calls; both
                        // groups use the same confirmation check.
                        while (true)
                        {
                            if (retry > 5)
                                break;

                            //读取到已经下发的切割数据（循环读取直到循环数组中已经下发的切割数据与当前正在下发的切割数据相同）
                            if (_cuttingProgressStructControl.OmronCheckIssueCutlineDataOK())
                            {
                                _cuttingProgressStructControl.IssueGroupA1CutlineDataDone();

                                _cutlineCycleIssueLogHelper.LogInfo("【循环数组切割】【组:" + cycleIssueGroupName.ToString() + "】【切割道ID:" + currentCutlineData.CutlineId + "】数据下发完成");
                                return true;
                            }

                            retry++;
                        }
                    }

                    // Reached when all six checks failed to confirm the write.
                    return false;

                }
                catch (Exception e)
                {
                    _cutlineCycleIssueLogHelper.LogInfo("IssueData Exception: " + e.ToString());
                    return false;
                }
            });
        }

    }
}
