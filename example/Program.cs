/*
 * Runs a console host in one of two modes chosen by the arguments. In "cut" mode it reads a
 * cutline file and replans the path of those cutlines with CycleIssueDataMonitorNew over a
 * simulated PLC, then loads and cuts them. The PLC's events print progress and can pause or stop
 * the run at one chosen cutline; after a pause, cutting resumes once from the returned endIndex.
 * In "consumables" mode it registers an event aggregator in the static container, subscribes an
 * alarm handler, and shows the consumables maintenance view in a WPF window.
 */
namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using SimulatedPlc;
    using Stylet;
    using StyletIoC;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance.View;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.ConsumablesMaintenance.ViewModel;
    using Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Data;
    using Zallavo.SemiFramework.SemiConductorGeneralFunction.Interfaces;
    using ZallavoFramework.Core.Interfaces;

    internal class Program
    {
        /// <summary>
        /// WPF windows and Application.Run in the consumables mode need a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "cut")
                return Cut(args[1], args.Length >= 4 ? args[2] : null, args.Length >= 4 ? int.Parse(args[3]) : -1);
            if (args.Length == 1 && args[0] == "consumables")
            {
                ShowConsumables();
                return 0;
            }

            Console.WriteLine("用法: Example.exe cut FILE [pause N | stop N] | consumables");
            // Exit codes are 2 for bad usage, 1 for failed cutting and 0 for success.
            return 2;
        }

        /// <summary>
        /// 读取切割道文件(每行: 起点X 终点X [before] [after])，重新规划路径后在模拟PLC上切割
        /// </summary>
        private static int Cut(string file, string action, int actionLine)
        {
            // Blank lines are dropped before Select, so the index given to ReadCutline counts only
            // non-blank lines and each CutlineId equals its list position, which cutlines[id]
            // below relies on.
            var cutlines = File.ReadAllLines(file).Where(line => line.Trim() != "").Select(ReadCutline).ToList();
            var plc = new SimulatedCuttingPlc();
            var monitor = new CycleIssueDataMonitorNew(plc, plc);
            plc.CutProcessStatusChanged += status => Console.WriteLine("PLC: " + status);
            // The handler indexes the list by the reported id and runs after the replan, so it
            // prints replanned coordinates; pause or stop fires when the PLC reaches actionLine.
            plc.CutProcessGoingID += id =>
            {
                Console.WriteLine("切割道 " + id + ": " + cutlines[id].MoveStartX + " -> " + cutlines[id].MoveEndX);
                if (id == actionLine && action == "pause")
                    monitor.PauseCutting();
                if (id == actionLine && action == "stop")
                    monitor.StopCutting();
            };

            // The snapshot is taken before the replan so the printout can pair each old start and
            // end with the new one by index.
            var original = cutlines.Select(c => c.MoveStartX + " -> " + c.MoveEndX).ToList();
            monitor.ReplanCutlinesPath(cutlines);
            for (int i = 0; i < cutlines.Count; i++)
                Console.WriteLine("重新规划 " + i + ": " + original[i] + " => " + cutlines[i].MoveStartX + " -> " + cutlines[i].MoveEndX);

            monitor.LoadCutlines(cutlines);
            var result = StartCutting(monitor, 0, out var endIndex);
            //暂停后由操作员从endIndex继续切割
            if (action == "pause" && !cutlines[endIndex].IsCutFinished)
                result = StartCutting(monitor, endIndex, out endIndex);
            return result ? 0 : 1;
        }

        private static bool StartCutting(CycleIssueDataMonitorNew monitor, int startIndex, out int endIndex)
        {
            Console.WriteLine("从切割道 " + startIndex + " 开始切割");
            // cuttingResult may be null, which is printed as "无".
            var result = monitor.StartCutting(out endIndex, out ICuttingProgressCheckResult cuttingResult, startIndex);
            Console.WriteLine("结果: " + result + ", endIndex: " + endIndex + ", 最后的操作结果: " + (cuttingResult?.ToString() ?? "无"));
            return result;
        }

        private static CutlineDataBase ReadCutline(string line, int index)
        {
            // Empty entries are removed, so repeated spaces or tabs are allowed; fewer than two
            // numbers throws, and the invariant culture makes "0 120.5 after" give start 0, end
            // 120.5 and the after flag regardless of locale.
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            return new Cutline
            {
                CutlineId = index,
                CurrentCutlineInfo = line.Trim(),
                MoveStartX = double.Parse(words[0], CultureInfo.InvariantCulture),
                MoveEndX = double.Parse(words[1], CultureInfo.InvariantCulture),
                IsNeedDoSomethingBeforeCut = words.Contains("before"),
                IsNeedDoSomethingAfterCut = words.Contains("after"),
            };
        }

        /// <summary>
        /// 宿主的部分(仅Windows)：登记事件聚合器并显示耗材报警，以参数管理创建耗材保养页面，显示在WPF窗口中
        /// </summary>
        private static void ShowConsumables()
        {
            // The aggregator is registered before the view model is built, so a later
            // IoC.Get<IEventAggregator>() finds it instead of throwing for an unregistered type.
            var eventAggregator = new EventAggregator();
            Container.Register<IEventAggregator>(eventAggregator);
            eventAggregator.Subscribe(new AlarmHandler());
            var viewModel = new ConsumablesMaintenanceViewModel(new ParameterManager());
            // Run blocks until the window is closed.
            new Application().Run(new Window { Title = viewModel.Name, Content = new ConsumablesMaintenanceView { DataContext = viewModel } });
        }

        private class AlarmHandler : IHandle<ShowAlarmEventArgs>
        {
            public void Handle(ShowAlarmEventArgs message)
            {
                // Each ShowAlarmEventArgs published through the aggregator is shown in a message
                // box.
                ZallavoControl.Controls.MessageBox.Show(message.AlarmMessage);
            }
        }

        /// <summary>
        /// Adds nothing to CutlineDataBase; ReadCutline creates every cutline as this type.
        /// </summary>
        private class Cutline : CutlineDataBase
        {
        }
    }
}
