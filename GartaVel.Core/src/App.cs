/*
 * Sets up the core's dependency container and object mapping when the app starts. Each helper and
 * provider is registered by interface, so a new instance is built on every resolve. The navigation
 * helper, the watchlists repository and the mapper are single shared instances. Besides the
 * mapper, the push service is the only object built here at once. MainViewModel is the first
 * screen.
 */
using AutoMapper;
using GartaVel.Core.Helpers;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.ResponseModels;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.Providers;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.Repositories;
using GartaVel.Core.Repositories.Interfaces;
using GartaVel.Core.Services;
using GartaVel.Core.Services.Authentication;
using GartaVel.Core.Services.Authentication.Interfaces;
using GartaVel.Core.ViewModels;
using GartaVel.Core.ViewModels.Main;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace GartaVel.Core
{
    /// <summary>
    /// Registers the helpers, providers, repository and services the view models take, and starts
    /// on MainViewModel. The platform services come from the platform's Setup.
    /// </summary>
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // RegisterType builds a new instance for every resolve, so any state these helpers
            // hold is never shared between the classes that take them.
            Mvx.IoCProvider.RegisterType<IHttpHelper, HttpHelper>();
            Mvx.IoCProvider.RegisterType<ICryptographyHelper, CryptographyHelper>();
            Mvx.IoCProvider.RegisterType<IAlertValidationHelper, AlertValidationHelper>();
            Mvx.IoCProvider.RegisterType<IChartHelper, ChartHelper>();
            Mvx.IoCProvider.RegisterType<ICompaniesSortHelper, CompaniesSortHelper>();
            Mvx.IoCProvider.RegisterType<IFileCompaniesHelper, FileCompaniesHelper>();
            Mvx.IoCProvider.RegisterType<IInAppMessageHelper, InAppMessageHelper>();
            Mvx.IoCProvider.RegisterType<IUserHelper, UserHelper>();
            Mvx.IoCProvider.RegisterType<IValidationHelper, ValidationHelper>();

            // Providers are transient in the same way; their constructor arguments are resolved
            // from this container when they are built.
            Mvx.IoCProvider.RegisterType<IAccountProvider, AccountProvider>();
            Mvx.IoCProvider.RegisterType<IAlertProvider, AlertProvider>();
            Mvx.IoCProvider.RegisterType<IAlphaVantageProvider, AlphaVantageProvider>();
            Mvx.IoCProvider.RegisterType<IAppRatingProvider, AppRatingProvider>();
            Mvx.IoCProvider.RegisterType<IFeedbackProvider, FeedbackProvider>();
            Mvx.IoCProvider.RegisterType<INotificationProvider, NotificationProvider>();
            Mvx.IoCProvider.RegisterType<IRateUsProvider, RateUsProvider>();
            Mvx.IoCProvider.RegisterType<IWatchlistProvider, WatchlistProvider>();
            Mvx.IoCProvider.RegisterType<IGoogleAuthenticatorService, GoogleAuthenticatorService>();

            // Shared state: the push service and the triggered alerts screen share the current
            // view model.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INavigationHelper, NavigationHelper>();
            // Lazy: built on the first resolve, with the same instance handed out afterwards, so
            // every class that takes it shares one repository.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWatchListsRepository, WatchListsRepository>();
            // The mapper is built once here and registered as an instance of IMapper. It and every
            // type above must be registered before the push service below, which is constructed at
            // once and resolves its constructor arguments at that moment.
            Mvx.IoCProvider.RegisterSingleton(CreateMapper());

            // Push handling starts in the service's constructor, so it is created at start.
            Mvx.IoCProvider.ConstructAndRegisterSingleton<IPushService, PushService>();

            // Only names the first view model; the platform navigates to it when it runs the app
            // start.
            RegisterAppStart<MainViewModel>();
        }

        private static IMapper CreateMapper()
        {
            // AutoMapper pairs members with equal names; the rules below list only the pairs whose
            // names differ or that must be skipped.
            return new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<ResponseCompanyNameModel, SelectCompanyItemModel>();
                cfg.CreateMap<CompanySearchModel, SelectCompanyItemModel>();
                cfg.CreateMap<WatchlistResponseGetAllWatchlistModelItem, WatchlistItemModel>();
                // Alert items from the server fill differently named fields, e.g. CompanyName
                // fills Title and Value fills AlertPrice; members not listed map by equal name.
                cfg.CreateMap<AlertResponseGetAllAlertModelItem, AlertItemModel>()
                    .ForMember(d => d.Title, o => o.MapFrom(s => s.CompanyName))
                    .ForMember(d => d.AlertPrice, o => o.MapFrom(s => s.Value))
                    .ForMember(d => d.CurrentStockPrice, o => o.MapFrom(s => s.Price))
                    .ForMember(d => d.StockChange, o => o.MapFrom(s => s.DayChange))
                    .ForMember(d => d.Percent, o => o.MapFrom(s => s.ChangePct))
                    .ForMember(d => d.Open, o => o.MapFrom(s => s.PriceOpen))
                    .ForMember(d => d.Close, o => o.MapFrom(s => s.CloseYesterday))
                    .ForMember(d => d.High, o => o.MapFrom(s => s.DayHigh))
                    .ForMember(d => d.Low, o => o.MapFrom(s => s.DayLow))
                    .ForMember(d => d.WeekHigh, o => o.MapFrom(s => s.YearHigh))
                    .ForMember(d => d.WeekLow, o => o.MapFrom(s => s.YearLow));
                // Everything maps by name except the read flag, which IsViewed fills.
                cfg.CreateMap<ResponseGetTriggeredAlertsModelItem, TriggeredAlertItemModel>()
                    .ForMember(d => d.IsNotificationReaded, o => o.MapFrom(s => s.IsViewed));
                // Builds the add request straight from the new alert screen's view model;
                // SymbolInfo is not mapped and is left to be set outside the mapper.
                cfg.CreateMap<NewAlertViewModel, RequestAddAlertModel>()
                    .ForMember(d => d.Value, o => o.MapFrom(s => s.AlertPrice))
                    .ForMember(d => d.SymbolInfo, o => o.Ignore());
                // Updates reuse the AlertPrice to Value rename; every other member maps by name.
                cfg.CreateMap<EditAlertViewModel, RequestUpdateAlertModel>()
                    .ForMember(d => d.Value, o => o.MapFrom(s => s.AlertPrice));
            }).CreateMapper();
        }
    }
}
