/*
 * Declares three alert checks that return validity and pass back a message through an out
 * parameter: a price against the stock price, a percent alone, and a percent against the stock's
 * change percent, per AlertWhenType.
 */
namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IAlertValidationHelper
    {
        bool ValidatePriceByReachedPriceCriteria(Enums.AlertWhenType alertType, double alertPrice, double stockPrice, out string errorMessage);
        bool ValidateChangePercent(double percent, out string errorMessage);
        bool ValidateChangePercentByReachedChangePercentCriteria(Enums.AlertWhenType alertType, double changePercent, double stockChangePercent, out string errorMessage);
    }
}
