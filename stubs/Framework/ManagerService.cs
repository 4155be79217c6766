// 替身：代替厂家框架的参数管理（MwFramework / ZalmeFen / ZallavoFramework.Core，此处无法获得），只含本库调用到的成员。
namespace MwFramework.ManagerService
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    public interface IParameter
    {
        void Copy(IParameter source);
    }

    public abstract class ParameterBase : IParameter
    {
        public abstract void Copy(IParameter source);

        /// <summary>
        /// 以XML保存到程序旁 Parameter 文件夹下、以参数类型命名的文件
        /// </summary>
        public void Write()
        {
            var file = GetFilePath(this.GetType());
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var stream = File.Create(file))
                new XmlSerializer(this.GetType()).Serialize(stream, this);
        }

        internal static string GetFilePath(Type parameterType)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Parameter", parameterType.Name + ".xml");
        }
    }
}

namespace ZalmeFen.ManagerService
{
    using MwFramework.ManagerService;

    public interface IParamList
    {
        T GetParameter<T>() where T : IParameter, new();
    }
}

namespace ZallavoFramework.Core.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using MwFramework.ManagerService;
    using ZalmeFen.ManagerService;

    public interface IPage
    {
        string Name { get; }
    }

    public interface IParameterManager
    {
    }

    /// <summary>
    /// 宿主的参数管理：每种参数一个实例，第一次取用时以参数自己的 Copy 从 Write() 保存的文件填入
    /// </summary>
    public class ParameterManager : IParameterManager, IParamList
    {
        private readonly Dictionary<Type, IParameter> _parameters = new Dictionary<Type, IParameter>();

        public T GetParameter<T>() where T : IParameter, new()
        {
            lock (this._parameters)
            {
                if (!this._parameters.TryGetValue(typeof(T), out var parameter))
                {
                    parameter = new T();
                    var file = ParameterBase.GetFilePath(typeof(T));
                    if (File.Exists(file))
                    {
                        using (var stream = File.OpenRead(file))
                            parameter.Copy((IParameter)new XmlSerializer(typeof(T)).Deserialize(stream));
                    }
                    this._parameters[typeof(T)] = parameter;
                }
                return (T)parameter;
            }
        }
    }
}
