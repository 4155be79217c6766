// 替身：代替 Stylet 框架（此处 NuGet 不提供），只含本库及其宿主调用到的成员。
namespace Stylet
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Stylet's Screen, which carries a display name and an activation
    /// lifecycle.
    /// </summary>
    public class Screen : PropertyChangedBase
    {
    }

    public interface IHandle<TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        void Publish(object message);
    }

    /// <summary>
    /// 把发布的消息交给每个处理该消息类型(IHandle&lt;T&gt;)的订阅者
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> _subscribers = new List<object>();

        /// <summary>
        /// Subscribers are held by strong reference here, unlike Stylet's EventAggregator, which
        /// holds them weakly.
        /// </summary>
        public void Subscribe(object subscriber)
        {
            lock (this._subscribers)
                this._subscribers.Add(subscriber);
        }

        public void Publish(object message)
        {
            object[] subscribers;
            lock (this._subscribers)
                subscribers = this._subscribers.ToArray();

            foreach (var subscriber in subscribers)
            {
                var handlers = subscriber.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>) && i.GetGenericArguments()[0].IsInstanceOfType(message));
                foreach (var handler in handlers)
                    handler.GetMethod("Handle").Invoke(subscriber, new[] { message });
            }
        }
    }

    public static class IoC
    {
        public static T Get<T>()
        {
            return (T)StyletIoC.Container.Get(typeof(T));
        }
    }
}

namespace StyletIoC
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 宿主登记实例的小容器，IoC.Get&lt;T&gt;() 从这里取
    /// </summary>
    public static class Container
    {
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static void Register<T>(T instance)
        {
            lock (_instances)
                _instances[typeof(T)] = instance;
        }

        public static object Get(Type type)
        {
            lock (_instances)
            {
                if (!_instances.TryGetValue(type, out var instance))
                    throw new InvalidOperationException("未登记的类型: " + type.FullName);
                return instance;
            }
        }
    }
}
