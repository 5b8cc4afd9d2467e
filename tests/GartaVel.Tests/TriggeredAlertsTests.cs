/*
 * Builds a signed-in session with one watchlist holding an AAPL and an MSFT alert, with AAPL
 * priced so its alert fires. It then drives the triggered-alerts flow from simulated pushes. The
 * tests cover the bell badge and app badge counts, marking alerts viewed, deleting a triggered
 * alert, and opening its watchlist details and coming back. One test removes the alert on the
 * server while its list is open.
 */
using Xunit;

namespace GartaVel.Tests
{
    public class TriggeredAlertsTests
    {
        /// <summary>
        /// A watchlist with two alerts, one of which triggers once AAPL's price moves past 195.
        /// </summary>
        private static AppSession WithATriggeredAlert(ServerProcess server)
        {
            var app = AppSession.PastTutorial(server);
            app.AddWatchlist("Tech");
            // alertWhen 2 is shown later as "Price above", and alertWhen 1 for MSFT as "Price
            // below"; both go into watchlist id 1, the Tech list just created.
            server.Post("/api/Alert/Add", "{\"companyName\":\"AAPL\",\"alertWhen\":2,\"value\":195,\"watchlistId\":1}");
            server.Post("/api/Alert/Add", "{\"companyName\":\"MSFT\",\"alertWhen\":1,\"value\":400,\"watchlistId\":1}");
            // 196.1 is above 195, so only the AAPL alert's condition holds; no MSFT price is set.
            server.SetPrice("AAPL", 196.1);
            return app;
        }

        [Fact]
        public void PushRefreshesTheBadgeAndOpeningItShowsTheTriggeredAlert()
        {
            using var server = new ServerProcess();
            using var app = WithATriggeredAlert(server);
            Assert.DoesNotContain("txtNotificationCount", app.Screen);

            // After push 1 the screen reports badge 1 with one push shown; opening the push must
            // reset both to 0.
            app.Do("push 1");
            Assert.Contains("txtNotificationCount \"1\"", app.Screen);
            // The alert count is 2 because it counts both alerts in the watchlist, not only the
            // triggered one.
            Assert.Contains("label_alert_count \"2\"", app.Screen);
            Assert.Contains("badge: 1, pushes shown: 1", app.Screen);

            app.Do("open-push");
            Assert.Contains("txtTitle \"Triggered Alerts\"", app.Screen);
            Assert.Contains("label_criteria_value \"AAPL is greater than 195.00\"", app.Screen);
            Assert.Contains("label_company_name \"Apple Inc.\"", app.Screen);
            Assert.Contains("badge: 0, pushes shown: 0", app.Screen);
        }

        [Fact]
        public void SeenAlertsAreMarkedViewedAndTheBellClears()
        {
            using var server = new ServerProcess();
            using var app = WithATriggeredAlert(server);
            app.Do("push");
            Assert.Contains("label_stock_symbol \"AAPL\"", app.Do("tap viewNotification"));
            // Opening the list logs AAPL's alert, id 1, as viewed.
            server.AssertLogged("alerts marked viewed: [1]");

            app.Do("tap back_pannelbanner");
            Assert.DoesNotContain("txtNotificationCount", app.Screen);
            // Only the bell count clears; the watchlist row still shows one triggered alert, in
            // red.
            Assert.Contains("label_triggered_count \"1\" color #ff0000", app.Screen);
        }

        [Fact]
        public void DeletingATriggeredAlertRemovesItAndTheCountsFollow()
        {
            using var server = new ServerProcess();
            using var app = WithATriggeredAlert(server);
            app.Do("push");
            app.Do("tap viewNotification");
            // The swipe exposes row 0's actions; deleting the only triggered alert must show the
            // empty state, and back on Watchlists the counts drop to 1 alert and 0 triggered.
            app.Do("swipe recycler 0");
            Assert.Contains("txtEmptyTriggeredAlerts", app.Do("tap image_delete_criteria 0"));
            server.AssertLogged("alert removed: id 1 AAPL");

            app.Do("tap back_pannelbanner");
            Assert.Contains("label_alert_count \"1\"", app.Screen);
            Assert.Contains("label_triggered_count \"0\"", app.Screen);
        }

        [Fact]
        public void DetailsOpensTheWatchlistsAlertsAndBackReturnsToTheTriggeredAlerts()
        {
            using var server = new ServerProcess();
            using var app = WithATriggeredAlert(server);
            app.Do("push");
            app.Do("tap viewNotification");
            app.Do("swipe recycler 0");
            // Details opens the Tech watchlist with both alerts, and its back button must return
            // to Triggered Alerts rather than Watchlists.
            app.Do("tap image_show_detail_criteria 0");
            Assert.Contains("txtTitle \"Tech\"", app.Screen);
            Assert.Contains("Alert: Price above 195.00", app.Screen);
            Assert.Contains("Alert: Price below 400.00", app.Screen);

            Assert.Contains("txtTitle \"Triggered Alerts\"", app.Do("tap btnBack"));
            app.Do("tap back_pannelbanner");
            Assert.Contains("txtTitle \"Watchlists\"", app.Screen);
            Assert.Contains("label_alert_count \"2\"", app.Screen);
            // A fresh push after going back must still open Triggered Alerts, with the alert count
            // unchanged at 2.
            app.Do("push");
            Assert.Contains("txtTitle \"Triggered Alerts\"", app.Do("open-push"));
        }

        [Fact]
        public void DetailsOfAnAlertRemovedMeanwhileShowsTheWatchlistsAlerts()
        {
            using var server = new ServerProcess();
            using var app = WithATriggeredAlert(server);
            app.Do("push");
            app.Do("tap viewNotification");
            // The alert is removed directly on the server while its row is still listed, so
            // details must still open the watchlist, show the remaining MSFT alert, and not leave
            // the busy indicator up.
            server.Get("/api/Alert/Remove?id=1");
            app.Do("swipe recycler 0");

            Assert.Contains("Alert: Price below 400.00", app.Do("tap image_show_detail_criteria 0"));
            Assert.DoesNotContain("progressBusy", app.Screen);
        }
    }
}
