/*
 * Configures MvvmCross AppCompat startup for the shared Core.App on Android. It widens the set of
 * assemblies searched for view types, registers extra binding targets and value converters, and
 * puts platform services in the IoC container. MvvmCross calls these overrides during startup.
 * Each one calls its base version before adding its own entries, so the defaults stay in place and
 * the app-specific ones are layered on top.
 */
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Gms.Common;
using Android.Views;
using Android.Widget;
using GartaVel.Core;
using GartaVel.Core.Configurations;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Droid.CustomDataBindings;
using GartaVel.Droid.CustomViews;
using GartaVel.Droid.Implementations;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace GartaVel.Droid
{
    public class Setup : MvxAppCompatSetup<Core.App>
    {
        /// <summary>
        /// MvvmCross looks up view types named in layouts within these assemblies. The design,
        /// AppCompat, support-v4 and RecyclerView assemblies are appended so widgets such as
        /// CoordinatorLayout, Toolbar, DrawerLayout and MvxRecyclerView can be resolved from layout
        /// files.
        /// </summary>
        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                // Copies the base sequence into a new list, so adding entries does not touch the
                // inherited one.
                var assemblies = new List<Assembly>(base.AndroidViewAssemblies);
                assemblies.Add(typeof(Android.Support.Design.Widget.CoordinatorLayout).Assembly);
                assemblies.Add(typeof(Android.Support.V7.Widget.Toolbar).Assembly);
                assemblies.Add(typeof(Android.Support.V4.Widget.DrawerLayout).Assembly);
                assemblies.Add(typeof(MvxRecyclerView).Assembly);

                return assemblies;
            }
        }

        /// <summary>
        /// Maps bindable property names to view types. The AppCompat helper and the base
        /// registrations run first, then the app-specific targets are added after them.
        /// </summary>
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            MvxAppCompatSetupHelper.FillTargetFactories(registry);

            base.FillTargetFactories(registry);

            // A "TextColor" binding on a CustomTextView is matched by view type plus property name
            // and handled by CustomTextViewColorTargetBinding.
            registry.RegisterPropertyInfoBindingFactory(
                typeof(CustomTextViewColorTargetBinding),
                typeof(CustomTextView),
                "TextColor");

            // Registered against View, so the "Enabled" binding is available on every view type,
            // not one subclass.
            registry.RegisterPropertyInfoBindingFactory(
                typeof(EnabledViewTargetBinding),
                typeof(View),
                "Enabled");

            // Only EditText and its subclasses get the "LeftDrawable" binding.
            registry.RegisterFactory(new MvxCustomBindingFactory<EditText>("LeftDrawable", editText => new CustomEditTextLeftDrawableTargetBinding(editText)));

            // Both adapter types expose a "SelectedItem" binding, but each uses its own target
            // class: AlertWhenAdapter goes through AdapterViewTargetBinding, and CompanyAdapter
            // through AutoCompleteTextAdapterTargetBinding.
            registry.RegisterCustomBindingFactory<Adapters.AlertWhenAdapter>(
                "SelectedItem",
                dropdown => new AdapterViewTargetBinding(dropdown));

            registry.RegisterCustomBindingFactory<Adapters.CompanyAdapter>(
                "SelectedItem",
                dropdown => new AutoCompleteTextAdapterTargetBinding(dropdown));
        }

        /// <summary>
        /// The base IoC setup runs first so the container is ready before these registrations are
        /// added.
        /// </summary>
        protected override void InitializeIoC()
        {
            base.InitializeIoC();

            // Unlike the instance registrations below, the container constructs
            // CryptographySettingsProduction itself, resolving its constructor dependencies from
            // services already registered.
            Mvx.IoCProvider.ConstructAndRegisterSingleton<ICryptographySettings, CryptographySettingsProduction>();
            // These services are created here during setup, and that single instance is returned
            // every time its interface is resolved.
            Mvx.IoCProvider.RegisterSingleton<IAlertService>(new AlertService());
            Mvx.IoCProvider.RegisterSingleton<IFileService>(new FileService());
            Mvx.IoCProvider.RegisterSingleton<ILoggerService>(new LoggerService());

            Mvx.IoCProvider.RegisterSingleton<Core.Helpers.Interfaces.IDeviceHelper>(new Helpers.DeviceHelper());
            Mvx.IoCProvider.RegisterSingleton<IPlatformService>(new PlatformService());
        }

        /// <summary>
        /// Binding expressions refer to converters by the names registered here. AddOrOverwrite
        /// replaces any converter already stored under the same name, including ones added by the
        /// base call.
        /// </summary>
        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            base.FillValueConverters(registry);

            registry.AddOrOverwrite("NumberToTextRedColor", new Converters.NumberToTextRedColorConverter());
            registry.AddOrOverwrite("NumberToTextRedAndGreenColor", new Converters.NumberToTextRedAndGreenColorConverter());
            registry.AddOrOverwrite("NumberToPositiveCharacter", new Converters.NumberToPositiveCharacterConverter());
            registry.AddOrOverwrite("PriceToString", new Converters.PriceToStringValueConverter());
            registry.AddOrOverwrite("NotificationCountToFontSize", new Converters.NotificationCountToFontSizeValueConverter());
            registry.AddOrOverwrite("NotificationCountToVisibility", new Converters.NotificationCountToVisibilityValueConverter());
            registry.AddOrOverwrite("StringToTextColor", new Converters.StringToTextColorConverter());
            registry.AddOrOverwrite("DirectVisibility", new Converters.DirectVisibilityValueConverter());
            registry.AddOrOverwrite("Visibility", new Converters.VisibilityValueConverter());
            registry.AddOrOverwrite("VisibilityGone", new Converters.VisibilityGoneValueConverter());
            registry.AddOrOverwrite("StringToDrawableConverter", new Converters.StringToDrawableValueConverter());
            registry.AddOrOverwrite("SelectedRateToBackgroundDrawable", new Converters.SelectedRateToBackgroundDrawableConverter());
        }

        /// <summary>
        /// The presenter gets the extended list from AndroidViewAssemblies, so it works with the
        /// same assemblies, including the added support ones, that view lookup uses.
        /// </summary>
        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = new MvxAppCompatViewPresenter(AndroidViewAssemblies);

            return presenter;
        }
    }
}
