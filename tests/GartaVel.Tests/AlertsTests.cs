/*
 * Runs the app end to end against a fresh server, driving its alerts screen through text commands
 * and checking the printed screen and the server's log. Most tests start from OpenNewWatchlist,
 * which creates a new user's first watchlist and opens its empty alerts screen. Alerts are added
 * either through the app's own screens or by posting straight to the server. Prices are moved by
 * editing the data file the server reads.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GartaVel.Tests
{
    public class AlertsTests
    {
        /// <summary>
        /// Collects the ticker at the start of each alert row title, in screen order, joined by
        /// commas. The capture stops at the first character that is not an upper-case letter or a
        /// dot, which is the escaped newline before the quote.
        /// </summary>
        private static string Symbols(string screen) => string.Join(",", Regex.Matches(screen, "label_alert_details_alert_title \"([A-Z.]+)").Select(m => m.Groups[1].Value));

        /// <summary>
        /// The caller owns the returned session and disposes it; the watchlist it creates is the
        /// server's first one.
        /// </summary>
        private static AppSession OpenNewWatchlist(ServerProcess server)
        {
            var app = AppSession.PastTutorial(server);
            app.AddWatchlist("Tech");
            app.Do("tap recyclerView 0");
            Assert.Contains("txtEmptyAlerts", app.Screen);
            return app;
        }

        [Fact]
        public void AlertRowsShowTheQuoteAndChartAndTheNextPageLoadsAtTheEnd()
        {
            using var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            app.Do("back");
            // Eleven rise-above alerts for IBM, with targets 171 to 181, go straight to the
            // server. The watchlist is then opened again so that its list loads them.
            foreach (var value in Enumerable.Range(1, 11))
                server.Post("/api/Alert/Add", $"{{\"companyName\":\"IBM\",\"alertWhen\":2,\"value\":{170 + value},\"watchlistId\":1}}");
            app.Do("tap recyclerView 0");

            Assert.Contains("label_alert_details_alert_title \"IBM\\n168.90 +1.60 (+0.95%)\"", app.Screen);
            Assert.Contains("label_alert_details_alert_company \"International Business Machines Corp\"", app.Screen);
            Assert.Contains("alert_details_chart chart 100", app.Screen);
            // The first load holds ten of the eleven rows; scrolling to the end fetches the next
            // page, and scrolling again reaches the last alert, whose target is 181.
            Assert.Contains("(10 rows, 8 shown from row 0)", app.Screen);
            Assert.Contains("(11 rows, 8 shown from row 2)", app.Do("scroll recyclerView"));
            Assert.Contains("Alert: Price above 181.00", app.Do("scroll recyclerView"));
        }

        [Fact]
        public void SortChoiceIsKeptForTheWatchlist()
        {
            using var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            app.AddAlert("app", "Price rises above", "200");
            app.AddAlert("msft", "Price rises above", "500");
            // Rows come in creation order at first. A reverse-alphabetical sort swaps them, and
            // the order is still reversed after leaving the watchlist and opening it again.
            Assert.Equal("AAPL,MSFT", Symbols(app.Screen));

            app.Do("tap viewSortAlertItems");
            Assert.Equal("MSFT,AAPL", Symbols(app.Do("menu action_select_sort_reverse_alfabetical")));
            app.Do("back");
            Assert.Equal("MSFT,AAPL", Symbols(app.Do("tap recyclerView 0")));
        }

        [Fact]
        public void ASortTheServerDoesNotAnswerKeepsTheRowsAndShowsTheNetworkToast()
        {
            // The server has no using statement because it is stopped partway through. The sort
            // request that follows then gets no answer.
            var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            app.AddAlert("app", "Price rises above", "200");
            server.Dispose();

            app.Do("tap viewSortAlertItems");
            Assert.Contains("toast: Can’t connect to the GartaVel network", app.Do("menu action_select_sort_reverse_alfabetical"));
            Assert.Equal("AAPL", Symbols(app.Screen));
        }

        [Fact]
        public void SearchSendsTheWholeText()
        {
            using var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            app.Do("tap btnAddAlert");
            // Exactly one suggestion, SPY, is expected for a search text that includes an
            // ampersand.
            Assert.Contains("suggestion 0: SPY SPDR S&P 500 ETF Trust", app.Do("type autotext_search S&P"));
            Assert.DoesNotContain("suggestion 1", app.Screen);
        }

        [Fact]
        public void ADotTypedAfterTheDecimalsUnderACommaLocaleIsRefusedAlone()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server, "de_DE.UTF-8");
            app.AddWatchlist("Tech");
            app.Do("tap recyclerView 0");
            app.Do("tap btnAddAlert");
            app.Do("type autotext_search app");
            app.Do("pick autotext_search 0");
            app.Do("pick btn_alert_when Price rises above");
            // Under a German locale the comma is the decimal separator. Typing a dot after "12,5"
            // leaves the field as "12,5", keeping what was typed before it.
            Assert.Contains("txt_price \"12,5\"", app.Do("type txt_price 12,5."));
        }

        [Fact]
        public void NewAlertSavesWithItsQuoteAndTheWatchlistCountFollows()
        {
            using var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            app.Do("tap btnAddAlert");
            Assert.Contains("suggestion 0: AAPL Apple Inc.", app.Do("type autotext_search app"));
            app.Do("pick autotext_search 0");
            Assert.Contains("txtCurrentPrice \"190.50\"", app.Screen);
            // 190.50 with a change of +1.60 puts the previous close at 188.90.
            Assert.Contains("txtChange \"+1.60\" color #1fc12a", app.Screen);
            app.Do("pick btn_alert_when Price rises above");
            app.Do("type txt_price 200");
            // The price moves after the quote was shown but before saving. The server reads the
            // data file on every request, so the saved row shows 160.14: 160.14 - 188.90 = -28.76,
            // and 28.76 / 188.90 is 15.22%.
            server.SetPrice("AAPL", 160.14);

            Assert.Contains("Alert: Price above 200.00", app.Do("tap btnSave"));
            Assert.Contains("label_alert_details_alert_title \"AAPL\\n160.14 -28.76 (-15.22%)\"", app.Screen);
            server.AssertLogged("alert added: id 1 AAPL when 2 value 200");
            Assert.Contains("label_alert_count \"1\"", app.Do("back"));
        }

        [Fact]
        public void NewAlertRefusesReachedAndOutOfRangeValuesAndAsksBeforeLeaving()
        {
            using var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            // A rise target of 150 is below the current 190.50, so it is refused. The next check
            // switches to a daily percent condition, where 150 is outside the 0.01 to 100 range.
            Assert.Contains("The price you are trying to set has already reached", app.AddAlert("app", "Price rises above", "150"));
            app.Do("dialog Ok");
            app.Do("pick btn_alert_when Daily % up by or more");
            app.Do("type txt_price 150");
            Assert.Contains("Please enter a value between 0.01 to 100", app.Do("tap btnSave"));
            app.Do("dialog Ok");

            // Leaving with unsaved input asks first. Choosing Continue discards the draft, and the
            // server log confirms that nothing was added.
            Assert.Contains("Move away from the page now? You will lose the changes you’ve made.", app.Do("tap back_pannelbanner"));
            app.Do("dialog Continue");
            Assert.Contains("txtEmptyAlerts", app.Screen);
            Assert.DoesNotContain("alert added", server.Log);
        }

        [Fact]
        public void EditedValueShowsInTheRow()
        {
            using var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            app.AddAlert("app", "Price rises above", "200");

            // Swiping a row reveals its edit and delete buttons. The edit is saved as an update of
            // the same alert, id 1.
            app.Do("swipe recyclerView 0");
            app.Do("tap btn_company_details_edit 0");
            Assert.Contains("txtCompanyName \"AAPL\"", app.Screen);
            app.Do("type edt_alert_price 210");
            Assert.Contains("Alert: Price above 210.00", app.Do("tap btnSave"));
            server.AssertLogged("alert updated: id 1 AAPL when 2 value 210");
        }

        [Fact]
        public void DeleteAsksFirstAndTheWatchlistCountFollows()
        {
            using var server = new ServerProcess();
            using var app = OpenNewWatchlist(server);
            app.AddAlert("app", "Price rises above", "200");

            app.Do("swipe recyclerView 0");
            Assert.Contains("Sure you want to delete this alert?", app.Do("tap btn_company_details_delete 0"));
            Assert.Contains("txtEmptyAlerts", app.Do("dialog OK"));
            // Going back to the watchlists screen shows the alert count dropping to zero after the
            // delete.
            Assert.Contains("label_alert_count \"0\"", app.Do("back"));
        }
    }
}
