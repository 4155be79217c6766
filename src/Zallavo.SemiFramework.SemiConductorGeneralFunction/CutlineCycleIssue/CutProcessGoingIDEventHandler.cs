/*
 * Delegate signature for events that pass a single int cutline index.
 */
namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue
{
    public delegate void CutProcessGoingIDEventHandler(int cutlineIndex);
}
