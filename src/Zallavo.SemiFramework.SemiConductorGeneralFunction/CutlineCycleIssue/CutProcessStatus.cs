/*
 * Three cut process states with fixed values: Pause 0, Stop 1, Done 2.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.CutlineCycleIssue
{
    public enum CutProcessStatus
    {
        Pause = 0,
        Stop = 1,
        Done = 2
    }
}
