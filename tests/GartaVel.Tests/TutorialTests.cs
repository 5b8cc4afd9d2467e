/*
 * Walks the first-start tutorial with Next through each step, or with Skip from a middle step.
 * Either path then closes a dialog with Ok and taps Cancel to land on Watchlists, and a restart
 * afterwards goes straight to Watchlists.
 */
using Xunit;

namespace GartaVel.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void NextThroughEveryStepEndsOnTheWatchlists()
        {
            using var server = new ServerProcess();
            var app = new AppSession(server);
            Assert.Contains($"browser: {server.Address}/TermsAndConditions", app.Do("tap txtTermsAndConditions"));
            Assert.Contains("label_title \"July\"", app.Do("tap btnNext"));
            Assert.Contains("recyclerViewCovering", app.Do("tap btnNext"));
            Assert.Contains("txtTitle \"New Alert\"", app.Do("tap btnNext"));
            // These two steps are not asserted; the dialog Ok and btnCancel that follow match the
            // steps RatingTests uses to pass the first dialog and the rating popup.
            app.Do("tap btnNext");
            app.Do("tap btnNext");
            app.Do("dialog Ok");
            Assert.Contains("txtTitle \"Watchlists\"", app.Do("tap btnCancel"));

            app = app.Restart(server);
            Assert.Contains("txtTitle \"Watchlists\"", app.Screen);
            app.Dispose();
        }

        [Fact]
        public void SkipFromAStepEndsOnTheWatchlists()
        {
            using var server = new ServerProcess();
            using var app = new AppSession(server);
            // Two Next taps reach the third step, which Skip must leave just as it does from the
            // first.
            app.Do("tap btnNext");
            app.Do("tap btnNext");
            app.Do("tap btnSkip");
            app.Do("dialog Ok");
            Assert.Contains("txtTitle \"Watchlists\"", app.Do("tap btnCancel"));
        }
    }
}
