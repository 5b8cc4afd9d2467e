/*
 * Checks user input for price and percent alerts. Each method returns true when the value is
 * acceptable and otherwise sets an error message. The two criteria checks reject targets that the
 * current stock figures already meet, and return false with an empty message for alert types they
 * don't handle.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers.Interfaces;

namespace GartaVel.Core.Helpers
{
	public class AlertValidationHelper : IAlertValidationHelper
	{
		public bool ValidatePriceByReachedPriceCriteria(AlertWhenType alertType, double alertPrice, double stockPrice, out string errorMessage)
		{
			errorMessage = string.Empty;

			if (alertType != AlertWhenType.PriceGreaterThan && alertType != AlertWhenType.PriceLessThan)
				return false;

			// Example: a greater-than alert at 90 on a stock at 100 is rejected, while an equal
			// price passes both branches.
			if (alertType == AlertWhenType.PriceGreaterThan && alertPrice < stockPrice)
			{
				errorMessage = "The price you are trying to set has already reached";
				return false;
			}
			else if (alertType == AlertWhenType.PriceLessThan && alertPrice > stockPrice)
			{
				errorMessage = "The price you are trying to set has already reached";
				return false;
			}

			return true;
		}

		public bool ValidateChangePercent(double percent, out string errorMessage)
		{
			errorMessage = string.Empty;
			// Both bounds are inclusive: 0.01 and 100 pass, while 0.009 and 0 fail.
			if (percent >= 0.01 && percent <= 100)
				return true;

			errorMessage = "Please enter a value between 0.01 to 100";
			return false;
		}

		public bool ValidateChangePercentByReachedChangePercentCriteria(AlertWhenType alertType, double changePercent, double stockChangePercent, out string errorMessage) 
		{
			errorMessage = string.Empty;

			if (alertType != AlertWhenType.DailyPricePercentUpBy && alertType != AlertWhenType.DailyPricePercentDownBy)
				return false;

			// Example: up-by 3 with the stock up 5 fails, but with the stock down 5 it passes
			// because stockChangePercent > 0 is false.
			if (alertType == AlertWhenType.DailyPricePercentUpBy && changePercent <= stockChangePercent && stockChangePercent > 0)
			{
				errorMessage = "The value you are trying to set has already reached";
				return false;
			}
			else if (alertType == AlertWhenType.DailyPricePercentDownBy && changePercent <= stockChangePercent * -1 && stockChangePercent < 0)
			{
				errorMessage = "The value you are trying to set has already reached";
				return false;
			}

			return true;
		}
	}
}
