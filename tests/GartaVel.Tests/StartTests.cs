/*
 * A first start shows the welcome text and no watchlists; after Skip, a restart against the same
 * server opens Watchlists directly, whose menu is titled Home.
 */
using Xunit;

namespace GartaVel.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheWelcomeAndLaterStartsTheMenuAndWatchlists()
        {
            using var server = new ServerProcess();
            var app = new AppSession(server);
            Assert.Contains("txtCreateAlert \"Create alerts for global\"", app.Screen);
            Assert.DoesNotContain("Watchlists", app.Screen);

            app.Do("tap btnSkip");
            app = app.Restart(server);
            Assert.DoesNotContain("txtCreateAlert", app.Screen);
            Assert.Contains("txtTitle \"Watchlists\"", app.Screen);
            Assert.Contains("txtMenuTitle \"Home\"", app.Do("tap viewMenu"));
            app.Dispose();
        }
    }
}
