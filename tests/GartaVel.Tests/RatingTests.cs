/*
 * Checks the rating popup that follows skipping the tutorial and closing the first dialog. Tapping
 * the fourth star logs rating 4 on the server, opens the store page and hides the popup, and a
 * restart against the same server does not bring it back. Cancel closes it with no rating logged.
 */
using Xunit;

namespace GartaVel.Tests
{
    public class RatingTests
    {
        [Fact]
        public void RatingPopupSendsTheRatingOpensTheStoreAndDoesNotShowAgain()
        {
            using var server = new ServerProcess();
            var app = new AppSession(server);
            app.Do("tap btnSkip");
            app.Do("dialog Ok");
            Assert.Contains("viewStarFour [rate_star_unselected]", app.Screen);

            app.Do("tap viewStarFour");
            server.AssertLogged("app rating stored: user 1 rating 4");
            Assert.Contains("browser: https://play.google.com/store/apps/details?id=com.gartavel.droid", app.Screen);
            Assert.DoesNotContain("viewStarFour", app.Screen);
            Assert.Contains("txtTitle \"Watchlists\"", app.Screen);

            // Restart returns a new session, so app is reassigned and disposed by hand rather than
            // held in a using declaration.
            app = app.Restart(server);
            Assert.DoesNotContain("viewStarFour", app.Screen);
            app.Dispose();
        }

        [Fact]
        public void CancelClosesThePopup()
        {
            using var server = new ServerProcess();
            using var app = new AppSession(server);
            app.Do("tap btnSkip");
            app.Do("dialog Ok");
            Assert.Contains("txtTitle \"Watchlists\"", app.Do("tap btnCancel"));
            Assert.DoesNotContain("blurView", app.Screen);
            Assert.DoesNotContain("app rating stored", server.Log);
        }
    }
}
