/*
 * Exception whose Message override always returns one fixed text.
 */
namespace Zallavo.SemiFramework.SemiConductorGeneralFunction.GeneralFunctionException
{
    using System;

    public class StatusStructNotFoundException:Exception
    {
        public override string Message => "切割状态结构体未实现";
    }
}
