/*
 * Writes log lines under a single module name, but only when writing was enabled at construction;
 * otherwise LogInfo does nothing.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Log
{
    using ZallaVoGeneralLog.Extension;

    public class CutlineCycleIssueLogHelper
    {
        string _logModule;
        bool _needLogWrite = false;
        public CutlineCycleIssueLogHelper(bool needLogWrite, string logModule)
        {
            this._needLogWrite = needLogWrite;
            this._logModule = logModule;
        }

        public void LogInfo(string log)
        {
            if (_needLogWrite)
                log.LogInfoWrite(_logModule);
        }
    }
}
