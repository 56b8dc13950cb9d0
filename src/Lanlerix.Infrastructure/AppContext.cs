/*
 * Gives out one lazily created shared instance per requested type, cached under a lock; an
 * interface is resolved to a concrete class found in the loaded assemblies that implements it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanlerix.Infrastructure
{
    public class AppContext
    {
        public static readonly AppContext Instance = new AppContext();

        protected Dictionary<Type, object> instances = new Dictionary<Type, object>();

        /// <summary>
        /// 获取类型的共享实例，接口取已加载程序集中实现它的类
        /// </summary>
        public T Get<T>()
        {
            lock (instances)
            {
                object instance;
                if (!instances.TryGetValue(typeof(T), out instance))
                {
                    Type type = typeof(T);
                    if (type.IsInterface)
                    {
                        // First throws if no loaded concrete class implements the interface; with
                        // several implementations, assembly and type order decides which one is
                        // chosen.
                        type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                            .First(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
                    }
                    instance = instances[typeof(T)] = Activator.CreateInstance(type);
                }
                return (T)instance;
            }
        }
    }
}
