/*
 * Abstract per-line record used by the cutting run. CutlineId is logged, the two flags choose
 * before-cut and after-cut work, IsCutFinished feeds endIndex, and ReplanCutlinesPath rewrites
 * MoveStartX and MoveEndX.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Data
{
    public abstract class CutlineDataBase
    {
        /// <summary>
        /// 借口初始化的时候需要为此属性赋值，比如赋值为CutlineInfo信息，主要用于
        /// 切割前操作和切割后操作的事件返回切割失败的时候展示切割失败的信号
        /// </summary>
        public virtual string CurrentCutlineInfo { get; set; }
        /// <summary>
        /// 切割道ID
        /// </summary>
        public int CutlineId { get; set; }
        /// <summary>
        /// 切割重复次数
        /// </summary>
        public int RepeatCount { get; set; }

        public bool IsNeedDoSomethingBeforeCut { get; set; }
        public bool IsNeedDoSomethingAfterCut { get; set; }
        public bool IsCutFinished { get; set; }

        //切割起始位置坐标
        public double MoveStartX { get; set; }
        //切割结束位置坐标
        public double MoveEndX { get; set; }
    }
}
