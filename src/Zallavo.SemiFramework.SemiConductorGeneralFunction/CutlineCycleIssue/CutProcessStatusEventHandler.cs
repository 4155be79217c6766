/*
 * Delegate signature for CutProcessStatus events; the using imports the enum's differently cased
 * namespace.
 */
using Zallavo.SemiFramework.SemiConductorGeneralFunction.CutlineCycleIssue;

namespace Zallavo.SemiFramework.SemiconductorGeneralFunction.CutlineCycleIssue
{
    public delegate void CutProcessStatusEventHandler(CutProcessStatus cutProcessStatus);
}
