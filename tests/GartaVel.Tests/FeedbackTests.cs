/*
 * Opens the feedback screen from the second menu row and checks that Submit starts disabled with
 * the Request type chosen. A malformed email is refused with a dialog, and a valid one is accepted
 * with a thank-you. The test then checks the record stored in the server log and that closing the
 * thanks lands on Watchlists.
 */
using Xunit;

namespace GartaVel.Tests
{
    public class FeedbackTests
    {
        [Fact]
        public void FeedbackNeedsDetailsAndAValidEmailThenThanksAndReturns()
        {
            using var server = new ServerProcess();
            using var app = AppSession.PastTutorial(server);
            app.Do("tap viewMenu");
            app.Do("tap menuRecyclerView 1");
            Assert.Contains("btnSubmit \"Submit\" (disabled)", app.Do("tap btnRequestAFeature"));
            Assert.Contains("txtSelectedType \"Request\"", app.Screen);

            app.Do("type edtFeedBackDescription Dark mode please");
            app.Do("type edtUserEmail bad@");
            Assert.Contains("The email should be in the correct format", app.Do("tap btnSubmit"));
            app.Do("dialog Ok");
            // The mixed-case address with a long top-level domain must pass the format check and
            // appear in the server log with its casing unchanged.
            app.Do("type edtUserEmail Ann.Lee@Mail.Example.travel");
            Assert.Contains("dialog: Your feedback counts !", app.Do("tap btnSubmit"));
            server.AssertLogged("feedback stored: user 1 type 2 \"Dark mode please\" email Ann.Lee@Mail.Example.travel");
            Assert.Contains("txtTitle \"Watchlists\"", app.Do("dialog Ok"));
        }
    }
}
