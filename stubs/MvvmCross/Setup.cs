// Stand-in for MvvmCross's platform-neutral setup: the IoC container, the messenger plugin, the
// navigation service, the converter and target-binding registries, then the application itself.
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace MvvmCross.Core
{
    public abstract class MvxSetup
    {
        /// <summary>
        /// Runs all of setup in one call, whereas MvvmCross splits it into InitializePrimary and
        /// InitializeSecondary.
        /// </summary>
        public virtual void Initialize()
        {
            InitializeIoC();
            // MvvmCross registers the messenger from its plugin when plugins load, not directly
            // here.
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            Mvx.IoCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());

            var converters = new MvxValueConverterRegistry();
            converters.Fill(ValueConverterAssemblies);
            FillValueConverters(converters);
            Mvx.IoCProvider.RegisterSingleton<IMvxValueConverterRegistry>(converters);

            var targets = new MvxTargetBindingFactoryRegistry();
            FillTargetFactories(targets);
            Mvx.IoCProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);

            InitializePlatformServices();
            CreateApp().Initialize();
        }

        protected virtual void InitializeIoC() => MvxIoCProvider.Initialize();

        protected virtual void InitializePlatformServices() { }

        protected virtual IEnumerable<Assembly> ValueConverterAssemblies => new[] { GetType().Assembly, GetViewModelAssembly() };

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry) { }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        protected abstract IMvxApplication CreateApp();

        public abstract Assembly GetViewModelAssembly();
    }

    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();

        public override Assembly GetViewModelAssembly() => typeof(TApplication).Assembly;
    }
}
