namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.Interfaces
{
    /// <summary>
    /// 切割前操作和切割后操作的结果，由StartCutting返回给调用者
    /// </summary>
    public interface ICuttingProgressCheckResult
    {
    }
}
