// 替身：代替厂家的 Zallavo.SemiFramework.DefaultConfig 库（此处无法获得），只含本库调用到的成员。
namespace Zallavo.SemiFramework.DefaultConfig
{
    public interface IParameterItem
    {
        IParameterItem Clone();
    }
}

namespace Zallavo.SemiFramework.DefaultConfig.Extends
{
    using System.Collections.ObjectModel;
    using System.Linq;

    public class ObservableCollectionExtension<T> : ObservableCollection<T>
    {
    }

    public static class ParameterItemExtension
    {
        /// <summary>
        /// 以 source.Clone() 的值设置目标的每个可写公共属性
        /// </summary>
        public static void Copy(this IParameterItem target, IParameterItem source)
        {
            var clone = source.Clone();
            foreach (var property in target.GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
                property.SetValue(target, property.GetValue(clone));
        }
    }
}
