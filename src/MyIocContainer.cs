/*
 * Holds registered instances keyed by the type argument used when registering. A first
 * registration stores the instance itself. A second one for the same type replaces it with a
 * private list holding both; Get then refuses that key, while GetAll yields every entry. Dispose
 * disposes each stored object that implements IDisposable, including list members, and empties the
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MyLib
{
    public sealed class MyIocContainer : IDisposable
    {
        Dictionary<Type, Object> instanceDict = new Dictionary<Type, object>();

        public MyIocContainer()
        {
        }

        public void Dispose()
        {
            foreach (var v in instanceDict.Values)
            {
                // The exact-type test can tell lists from instances because outside code can't
                // create or register the private list class.
                if (v.GetType() == typeof(MultipleInstanceList))
                {
                    foreach (var item in (v as MultipleInstanceList).OfType<IDisposable>())
                    {
                        item.Dispose();
                    }
                }
                else
                {
                    (v as IDisposable)?.Dispose();
                }
            }
            instanceDict.Clear();
        }

        class MultipleInstanceList : List<Object>
        {
        }

        /// <summary>
        /// Keys use the static type T, not the instance's runtime type, so Register&lt;IFoo&gt;(x)
        /// and Register&lt;Foo&gt;(x) create separate entries.
        /// </summary>
        public void Register<T>(T instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            object existingInstance;
            if (instanceDict.TryGetValue(typeof(T), out existingInstance)) // 如果要注册已经存在的类型, 则转为内部列表
            {
                if (existingInstance.GetType() == typeof(MultipleInstanceList)) // 已经是内部列表.
                {
                    (existingInstance as MultipleInstanceList).Add(instance);
                }
                else
                {
                    MultipleInstanceList newValue = new MultipleInstanceList() { existingInstance, instance };
                    instanceDict[typeof(T)] = newValue;
                }
            }
            else // 直接登记.
            {
                instanceDict.Add(typeof(T), instance);
            }
        }

        /// <summary>
        /// 获得已注册的唯一实例.
        /// </summary>
        public T Get<T>()
        {
            // The dictionary indexer throws KeyNotFoundException when nothing is registered for T.
            var instance = instanceDict[typeof(T)];
            if (instance.GetType() == typeof(MultipleInstanceList))
            {
                throw new InvalidOperationException("More than one instance exist.");
            }
            return (T)instance;
        }

        /// <summary>
        /// 获得已注册的全部实例.
        /// </summary>
        public IEnumerable<T> GetAll<T>()
        {
            // GetAll is an iterator, so this lookup and its KeyNotFoundException happen at the
            // first enumeration, not at the call.
            var instance = instanceDict[typeof(T)];
            if (instance.GetType() == typeof(MultipleInstanceList))
            {
                foreach (var item in (instance as MultipleInstanceList))
                {
                    yield return (T)item;
                }
            }
            else
            {
                yield return (T)instance;
            }
        }
    }
}
