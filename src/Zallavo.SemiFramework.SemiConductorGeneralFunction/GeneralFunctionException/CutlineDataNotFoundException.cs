/*
 * Exception with a fixed Message, thrown by LoadCutlines on null.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.GeneralFunctionException
{
    using System;

    public class CutlineDataNotFoundException : Exception
    {
        public override string Message => "切割道数据异常";
    }
}
