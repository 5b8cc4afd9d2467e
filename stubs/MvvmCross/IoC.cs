// Stand-in for MvvmCross's IoC container (Mvx.IoCProvider): singletons, lazy singletons, types
// and constructor injection, written from the app's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IoC.IMvxIoCProvider IoCProvider { get; internal set; }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    /// <summary>
    /// A registration is a factory; singletons cache their first result.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Each call installs a new, empty provider in Mvx.IoCProvider, so registrations made
        /// before a second call are lost; MvvmCross's own Initialize also accepts an options
        /// argument, which this stub has no counterpart for.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            Mvx.IoCProvider = new MvxIoCProvider();
            return Mvx.IoCProvider;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_factories)
                return _factories.ContainsKey(type);
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (_factories)
            {
                if (!_factories.TryGetValue(type, out factory))
                    throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
            }
            return factory();
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be resolved.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                    return constructor.Invoke(parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray());
            }
            throw new MvxIoCResolveException($"No constructor of {type.FullName} can be resolved");
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom =>
            Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)));

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class =>
            Register(typeof(TInterface), () => theObject);

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(theConstructor);
            Register(typeof(TInterface), () => lazy.Value);
        }

        private void Register(Type type, Func<object> factory)
        {
            lock (_factories)
                _factories[type] = factory;
        }
    }

    public static class MvxIoCExtensions
    {
        public static void ConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class where TType : class, TInterface =>
            ioc.RegisterSingleton<TInterface>(ioc.IoCConstruct<TType>());

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class where TType : class, TInterface =>
            ioc.RegisterSingleton<TInterface>(() => ioc.IoCConstruct<TType>());
    }
}
