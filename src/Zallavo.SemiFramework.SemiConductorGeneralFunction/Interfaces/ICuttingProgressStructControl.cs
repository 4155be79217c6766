/*
 * Control surface for a cutting run: start, stop, pause and continue, plus clearing data and
 * signals. It issues cutline data to group A or A1, with a readiness check and a done call for
 * each group. It also starts and stops monitoring, waits for the PLC to finish cutting, reads the
 * X axis position and sets cutting speed.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Interfaces
{
    public interface ICuttingProgressStructControl
    {
        void StartCutting();

        void StopCutting();

        void PauseCutting();

        void ContinueCutting();

        void DataClear();

        void ResetSignal();

        void SetCutLinesCount(int totalCount);

        void SetCutLinesLayerCount();

        void EnableProcessInteratcion(bool OnOff);

        void IssueGroupACutlineData(Data.CutlineDataBase currentCutlineData);

        void IssueGroupA1CutlineData(Data.CutlineDataBase currentCutlineData);

        void IssueGroupACutlineDataDone();

        void IssueGroupA1CutlineDataDone();

        bool OmronCheckIssueCutlineDataOK();

        bool IsCanIssueGroupACutlineData();

        bool IsCanIssueGroupA1CutlineData();

        void StartMonitor();

        void StopMonitor();

        void WaitPLCCutDone();

        double GetAxisXCurrentPosition();

        void SetCuttingSpeed();
    }
}
