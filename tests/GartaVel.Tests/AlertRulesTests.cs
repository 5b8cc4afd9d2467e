/*
 * Checks the alert-validation helper's three rules on fixed cases: a price target against the
 * current price, a percent range, and a daily move against today's change; each call returns
 * whether the value is accepted and gives an out message that is empty when it is.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers;
using Xunit;

namespace GartaVel.Tests
{
    /// <summary>
    /// The checks a new or edited alert passes before it is saved.
    /// </summary>
    public class AlertRulesTests
    {
        private readonly AlertValidationHelper _rules = new AlertValidationHelper();

        [Theory]
        [InlineData(AlertWhenType.PriceGreaterThan, 190, false)]
        [InlineData(AlertWhenType.PriceGreaterThan, 190.5, true)]
        [InlineData(AlertWhenType.PriceLessThan, 191, false)]
        [InlineData(AlertWhenType.PriceLessThan, 190, true)]
        public void APriceTargetMustNotBePassedAlready(AlertWhenType type, double target, bool valid)
        {
            // The current price is 190.5, so a rise target of 190 or a fall target of 191 has
            // already been passed and is refused, while a rise target equal to the price is still
            // accepted.
            Assert.Equal(valid, _rules.ValidatePriceByReachedPriceCriteria(type, target, 190.5, out var message));
            Assert.Equal(valid ? "" : "The price you are trying to set has already reached", message);
        }

        /// <summary>
        /// Both ends, 0.01 and 100, are accepted.
        /// </summary>
        [Theory]
        [InlineData(0.01, true)]
        [InlineData(100, true)]
        [InlineData(0, false)]
        [InlineData(100.01, false)]
        public void APercentIsBetweenAHundredthAndAHundred(double percent, bool valid)
        {
            Assert.Equal(valid, _rules.ValidateChangePercent(percent, out var message));
            Assert.Equal(valid ? "" : "Please enter a value between 0.01 to 100", message);
        }

        [Theory]
        [InlineData(AlertWhenType.DailyPricePercentUpBy, 3, 5, false)]
        [InlineData(AlertWhenType.DailyPricePercentUpBy, 3, -5, true)]
        [InlineData(AlertWhenType.DailyPricePercentDownBy, 3, -5, false)]
        [InlineData(AlertWhenType.DailyPricePercentDownBy, 6, -5, true)]
        public void ADailyMoveMustNotBeReachedAlready(AlertWhenType type, double percent, double todaysPercent, bool valid)
        {
            // With today at +5%, an up-by-3 alert is already met; with today at -5%, a down-by-3
            // alert is met but a down-by-6 alert is not yet.
            Assert.Equal(valid, _rules.ValidateChangePercentByReachedChangePercentCriteria(type, percent, todaysPercent, out var message));
            Assert.Equal(valid ? "" : "The value you are trying to set has already reached", message);
        }
    }
}
