/*
 * Opens the side menu and taps entries by row index, checking each one's effect. These are the
 * share text, browser links to the server's privacy and terms pages and to the store page, the
 * feedback and watchlists screens, and row 8, whose screen shows the title July.
 */
using Xunit;

namespace GartaVel.Tests
{
    public class MenuTests
    {
        [Fact]
        public void EachEntryDoesWhatItSays()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);

            app.Do("tap viewMenu");
            Assert.Contains("share: GartaVel is a real-time alerting app", app.Do("tap menuRecyclerView 3"));
            Assert.Contains($"browser: {server.Address}/PrivacyPolicy", app.Do("tap menuRecyclerView 5"));
            // The share at row 3 is followed by row 5 without reopening the menu; every later
            // entry needs viewMenu tapped again first.
            app.Do("tap viewMenu");
            Assert.Contains($"browser: {server.Address}/TermsAndConditions", app.Do("tap menuRecyclerView 6"));
            app.Do("tap viewMenu");
            Assert.Contains("browser: https://play.google.com/store/apps/details?id=com.gartavel.droid", app.Do("tap menuRecyclerView 2"));
            app.Do("tap viewMenu");
            Assert.Contains("txtTitle \"Your feedback\"", app.Do("tap menuRecyclerView 1"));
            app.Do("tap viewMenu");
            Assert.Contains("txtTitle \"Watchlists\"", app.Do("tap menuRecyclerView 0"));
            app.Do("tap viewMenu");
            Assert.Contains("label_title \"July\"", app.Do("tap menuRecyclerView 8"));
        }
    }
}
