/*
 * Hooks around each cutline. The before-cut and after-cut steps hand back an
 * ICuttingProgressCheckResult through an out parameter. Alongside them are an error check, waits,
 * and a pause check that returns bool.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Interfaces
{
    public interface ICuttingProgressControl
    {
        void DoSomethingBeforeCut(Data.CutlineDataBase currentCutlineData, out ICuttingProgressCheckResult checkResult);

        void DoSomethingAfterCut(Data.CutlineDataBase currentCutlineData, out ICuttingProgressCheckResult checkResult);

        void CheckCutError();

        void WaitPLCanDoThingsWhileCut(int index);

        void WaitCutFinished(Data.CutlineDataBase currentCutlineData);

        bool CheckPause(Data.CutlineDataBase currentCutlineData);
    }
}
