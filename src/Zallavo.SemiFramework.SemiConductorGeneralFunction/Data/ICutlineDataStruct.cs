/*
 * Contract for setting per-cutline values into cycle issue group A or A1: move X start and end,
 * trigger X start and end, Y position, focus Z and extra data from a CutlineDataBase. Each setter
 * defaults needDelayIssue to true, except SetProcessInteractionFlag, which takes a cutline index
 * and defaults it to false. OnDataChanged takes no arguments.
 */
using Zallavo.SemiFramework.SemiConductorGeneralFunction.CutlineCycleIssue;
using Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue;

namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Data
{
    public interface ICutlineDataStruct
    {
        void SetMoveStartX(float moveStartX, CycleIsssueGroupName cycleIssueGroupName, bool needDelayIssue = true);

        void SetMoveEndX(float moveEndX, CycleIsssueGroupName cycleIssueGroupName, bool needDelayIssue = true);

        void SetMoveTriggerStartX(float moveTriggerStartX, CycleIsssueGroupName cycleIssueGroupName, bool needDelayIssue = true);

        void SetMoveTriggerEndX(float moveTriggerEndX, CycleIsssueGroupName cycleIssueGroupName, bool needDelayIssue = true);

        void SetYPosition(float yPosition, CycleIsssueGroupName cycleIssueGroupName, bool needDelayIssue = true);

        void SetFocusZ(float focusZ, CycleIsssueGroupName cycleIssueGroupName, bool needDelayIssue = true);

        void SetExtraData(CutlineDataBase cutline, CycleIsssueGroupName cycleIssueGroupName, bool needDelayIssue = true);

        void SetProcessInteractionFlag(int cutlineIndex, bool needDelayIssue = false);

        void OnDataChanged();
    }

    /// <summary>
    /// Members carry explicit values, so casting MOD3 or MOD4 to int gives 3 or 4.
    /// </summary>
    public enum DFTMode
    {
        MOD3 = 3,
        MOD4 = 4,
    }

    public enum CycleIsssueGroupName
    {
        A,
        A1
    }
}
