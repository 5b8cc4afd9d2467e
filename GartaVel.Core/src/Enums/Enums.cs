/*
 * Declares the app's enumerations: platform, alert trigger condition, registration kind, tutorial
 * and feedback modes, a notification key, alert sort order, build environment and a one-to-five
 * rating.
 */
namespace GartaVel.Core.Enums
{
    public enum PlatformType
    {
        None, Android, iOS
    }

    /// <summary>
    /// Explicit numbers tie each condition to a fixed integer, so reordering members leaves their
    /// values unchanged.
    /// </summary>
    public enum AlertWhenType
    {
        None = 0,
        PriceLessThan = 1,
        PriceGreaterThan = 2,
        PriceLessThan52wkLow = 3,
        PriceGreaterThan52wkHigh = 4,
        DailyPricePercentUpBy = 5,
        DailyPricePercentDownBy = 6,
        PriceUpByPercent = 7,
        PriceDownByPercent = 8
    }

    /// <summary>
    /// Numbering starts at 1, so default(RegistrationType), which is 0, matches no named member.
    /// </summary>
    public enum RegistrationType
    {
        None = 1,
        DeviceId = 2,
        Facebook = 3,
        Google = 4
    }

    public enum TutorialType
    {
        None,
        HelpMode,
        NewUserMode
    }

    public enum FeedBackType
    {
        None,
        Report,
        Request,
        General
    }

    public enum NotificationKeys
    {
        None,
        NotificationsCount
    }

    public enum SortTypeAlertItemsEnum
    {
        None = 0,
        Alphabetical = 1,
        ReverseAlphabetical = 2,
        Higth_LowVariance = 3,
        Low_HigthVariance = 4,
    }

    public enum Enviropment
    {
        None = 0,
        Development = 1,
        Production = 2
    }

    public enum AppRatingEnum
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5
    }
}
