/*
 * Covers the watchlists screen for a user past the tutorial: creating, renaming, deleting,
 * dragging and paging rows. Row order is read from the screen text through Titles and compared as
 * a comma-joined string. Server effects are checked through log lines carrying each watchlist's
 * id. Some tests add rows directly on the server or restart the app against the same server to
 * show that state survives. One stops the server to check the offline toast.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GartaVel.Tests
{
    public class WatchlistsTests
    {
        /// <summary>
        /// Collects every quoted label_title in screen order; a screen with label_title "Energy"
        /// then label_title "Tech" gives "Energy,Tech", and one with no titles gives an empty
        /// string.
        /// </summary>
        private static string Titles(string screen) => string.Join(",", Regex.Matches(screen, "label_title \"([^\"]*)\"").Select(m => m.Groups[1].Value));

        [Fact]
        public void SignInShowsTheUsersListAndTheInAppMessageOnce()
        {
            using var server = new ServerProcess();
            var app = new AppSession(server);
            app.Do("tap btnSkip");
            Assert.Contains("Welcome to GartaVel!", app.Screen);
            app.Do("dialog Ok");
            app.Do("tap btnCancel");
            app.AddWatchlist("Tech");

            app = app.Restart(server);
            // The welcome message is shown once per user, so a restart must not repeat it while
            // still loading the Tech list with zero counts.
            Assert.DoesNotContain("Welcome to GartaVel!", app.Screen);
            Assert.Equal("Tech", Titles(app.Screen));
            Assert.Contains("label_alert_count \"0\"", app.Screen);
            Assert.Contains("label_triggered_count \"0\"", app.Screen);
            app.Dispose();
        }

        [Fact]
        public void CreatedWatchlistsGoFirstWithZeroCounts()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);
            Assert.Contains("txtEmptyWatchlists", app.Screen);
            app.AddWatchlist("Tech");
            app.AddWatchlist("Energy");
            // The newest watchlist goes first, and the server numbers them in creation order, so
            // Energy gets id 2.
            Assert.Equal("Energy,Tech", Titles(app.Screen));
            Assert.DoesNotContain("txtEmptyWatchlists", app.Screen);
            server.AssertLogged("watchlist added: id 2 \"Energy\"");
        }

        [Fact]
        public void CreateDialogRefusesBlankBadAndDuplicateNames()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);
            app.AddWatchlist("Tech");

            // The name dialog stays open through the three refusals; error dialogs close with Ok,
            // while the name dialog is confirmed with OK and closed with CANCEL.
            Assert.Contains("Enter a name to continue", app.AddWatchlist(" "));
            app.Do("dialog Ok");
            app.Do($"type txt_edit_watchlist_name Tech_1");
            // The underscore is refused as a non-letter, non-digit character.
            Assert.Contains("A name can only contain digits and/or alphabets", app.Do("dialog OK"));
            app.Do("dialog Ok");
            app.Do($"type txt_edit_watchlist_name tech");
            // "tech" clashes with the existing "Tech", so the duplicate check ignores case.
            Assert.Contains("A watchlist with the same name already exists", app.Do("dialog OK"));
            app.Do("dialog Ok");
            app.Do("dialog CANCEL");
            Assert.Equal("Tech", Titles(app.Screen));
        }

        [Fact]
        public void RenameChangesTheRowAndTheServer()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);
            app.AddWatchlist("Tech");
            app.AddWatchlist("Energy");

            // Row 0 is Energy, the newest, so the rename is logged against id 2 and the order
            // stays newest first.
            app.Do("swipe recyclerView 0");
            app.Do("tap view_edit_watchlist 0");
            app.Do("type txt_edit_watchlist_name Oil");
            Assert.Equal("Oil,Tech", Titles(app.Do("dialog OK")));
            server.AssertLogged("watchlist renamed: id 2 \"Energy\" -> \"Oil\"");
        }

        [Fact]
        public void DeleteAsksFirstThenRemovesTheRow()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);
            app.AddWatchlist("Tech");
            app.AddWatchlist("Energy");

            app.Do("swipe recyclerView 1");
            // Row 1 is Tech, id 1, and nothing is removed until the confirmation is accepted.
            Assert.Contains("Sure you want to delete the watchlist Tech?", app.Do("tap view_delete_watchlist 1"));
            Assert.Equal("Energy", Titles(app.Do("dialog OK")));
            server.AssertLogged("watchlist removed: id 1 \"Tech\"");
        }

        [Fact]
        public void TheNextPageAfterACreateStartsAfterTheLoadedRows()
        {
            using var server = new ServerProcess();
            var app = AppSession.PastTutorial(server);
            // Eleven watchlists are added straight through the server and loaded by the restart;
            // the app-created Tech makes twelve.
            foreach (var number in Enumerable.Range(1, 11))
                server.Post("/api/Watchlist/Add", $"{{\"title\":\"W{number}\",\"userId\":1}}");
            app = app.Restart(server);
            app.AddWatchlist("Tech");

            // After the create, the first scroll must report 12 rows and the second must end with
            // the two oldest, W2 then W1.
            Assert.Contains("(12 rows", app.Do("scroll recyclerView"));
            Assert.EndsWith(",W2,W1", Titles(app.Do("scroll recyclerView")));
            app.Dispose();
        }

        [Fact]
        public void RowsTapAgainAfterTwoWereLeftOpenAndTheLastOneDeleted()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);
            app.AddWatchlist("Tech");
            app.AddWatchlist("Energy");

            // The drag moves the open row, so the next swipe leaves two rows open.
            app.Do("swipe recyclerView 1");
            app.Do("drag recyclerView 0 1");
            app.Do("swipe recyclerView 1");
            app.Do("tap view_delete_watchlist 1");
            // After the drag the order is Tech,Energy, so deleting row 1 removes Energy, and the
            // remaining row must still open Tech when tapped.
            Assert.Equal("Tech", Titles(app.Do("dialog OK")));
            Assert.Contains("txtTitle \"Tech\"", app.Do("tap recyclerView 0"));
        }

        [Fact]
        public void ACreateTheServerDoesNotAnswerShowsTheNetworkToast()
        {
            // The server is not held in a using declaration and is disposed once the app is past
            // the tutorial, so the create gets no answer, shows the toast and leaves the empty
            // state.
            var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);
            server.Dispose();

            Assert.Contains("toast: Can’t connect to the GartaVel network", app.AddWatchlist("Tech"));
            Assert.Contains("txtEmptyWatchlists", app.Screen);
        }

        [Fact]
        public void DraggedOrderStaysAfterARestart()
        {
            using var server = new ServerProcess();
            var app = AppSession.PastTutorial(server);
            app.AddWatchlist("Tech");
            app.AddWatchlist("Energy");

            // Dragging row 0 to row 1 turns the newest-first Energy,Tech into Tech,Energy, and the
            // restart against the same server must show that order.
            Assert.Equal("Tech,Energy", Titles(app.Do("drag recyclerView 0 1")));
            app = app.Restart(server);
            Assert.Equal("Tech,Energy", Titles(app.Screen));
            app.Dispose();
        }
    }
}
