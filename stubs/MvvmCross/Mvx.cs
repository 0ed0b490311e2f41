// Stand-in for MvvmCross 6 (Mvx, MvvmCross.IoC): the IoC container that VelreRen resolves its
// services from. Not served by NuGet here; written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider => MvxIoCProvider.Instance;
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        void RegisterSingleton<T>(T instance) where T : class;
        void RegisterSingleton(Type type, object instance);
        object IoCConstruct(Type type);
    }

    /// <summary>
    /// Singletons (eager or built on first resolve) and types built on every resolve; a type
    /// that is not registered is built through its constructor with the most resolvable arguments.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        public static MvxIoCProvider Instance { get; } = new MvxIoCProvider();

        readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (factories)
            {
                factories.TryGetValue(type, out factory);
            }
            // An unregistered type throws InvalidOperationException in this stub, where MvvmCross
            // throws its own MvxIoCResolveException.
            if (factory == null)
                throw new InvalidOperationException("Failed to resolve type " + type.FullName);
            return factory();
        }

        public bool CanResolve(Type type)
        {
            lock (factories)
            {
                return factories.ContainsKey(type);
            }
        }

        public void RegisterSingleton<T>(T instance) where T : class => RegisterSingleton(typeof(T), instance);

        public void RegisterSingleton(Type type, object instance) => RegisterFactory(type, () => instance);

        internal void RegisterFactory(Type type, Func<object> factory)
        {
            lock (factories)
            {
                factories[type] = factory;
            }
        }

        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (constructor == null)
                throw new InvalidOperationException("No constructor of " + type.FullName + " can be satisfied");
            try
            {
                return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix) =>
            types.Where(t => t.Name.EndsWith(suffix, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types) =>
            types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        /// <summary>
        /// All interfaces of one type share one lazily built instance.
        /// </summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var lazy = new Lazy<object>(() => MvxIoCProvider.Instance.IoCConstruct(pair.ImplementationType));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    MvxIoCProvider.Instance.RegisterFactory(serviceType, () => lazy.Value);
                }
            }
        }
    }
}
