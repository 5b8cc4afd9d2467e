/*
 * Exposes a company's symbol and quote figures (price, open, close, high, low, change, change
 * percent and volume), all as read-only strings, so any arithmetic needs parsing first.
 */
namespace GartaVel.Core.Providers
{
    public interface IBaseCompany
    {
        string GetSymbol { get; }
        string GetPrice { get; }
        string GetOpen { get; }
        string GetClose { get; }
        string GetHigh { get; }
        string GetLow { get; }
        string GetChange { get; }
        string GetChangePercent { get; }
        string GetVolume { get; }
    }
}
