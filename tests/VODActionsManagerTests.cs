/*
 * Checks VODActionsManager against the softphone state that StandIns sets: a dialled number shows
 * in the call status, Authenticate fills a VODUserInfo, and failures pass a text resource to
 * onError and return null.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Models;
using TextResources;
using VODInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection don't run in parallel, which matters because they share
    /// softphone state and settings.
    /// </summary>
    [Collection("StandIns")]
    public class VODActionsManagerTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from an ended, signed-in
        /// softphone.
        /// </summary>
        public VODActionsManagerTests()
        {
            StandIns.Touch();
            StandIns.Softphone("end");
            StandIns.Softphone("signin");
        }

        [Fact]
        public void A_dial_shows_in_the_call_status()
        {
            VODActionsManager.Call("+1 212 555 0188");

            // Passing Assert.Fail as onError makes any reported error fail the test.
            var calls = VODActionsManager.GetCallStatus<CallDetails>(msg => Assert.Fail(msg)).calls;
            Assert.Equal("+1 212 555 0188", Assert.Single(calls).callee);
        }

        [Fact]
        public void Authenticate_fills_the_signed_in_user()
        {
            VODUserInfo info = null;

            VODActionsManager.Authenticate(ref info, false);

            Assert.Equal("Jane", info.FirstName);
            Assert.Equal("examplepbx", info.PbxName);
            Assert.True(info.IsUserLoggedIn);
        }

        [Fact]
        public void Failures_call_onError_with_the_reason_and_return_null()
        {
            var reasons = new List<string>();
            StandIns.Softphone("signout");
            Assert.Null(VODActionsManager.GetLoggedUserInfo<VODUserInfo>(false, reasons.Add));
            VODUserInfo info = new VODUserInfo();
            VODActionsManager.Authenticate(ref info, false);
            Assert.Null(info);
            StandIns.Softphone("signin");

            // A local URL makes the status request fail; Reload in finally restores the settings
            // even when an assertion throws.
            Common.Properties.Settings.Default["VODApiURL"] = "http://localhost:9/vod/";
            try
            {
                Assert.Null(VODActionsManager.GetCallStatus<CallDetails>(reasons.Add));
            }
            finally
            {
                Common.Properties.Settings.Default.Reload();
            }

            // Only the two onError calls add reasons, in this order, because Authenticate takes no
            // callback.
            Assert.Equal(new[] { CommonProjectTexts.VODLoginFailed, CommonProjectTexts.VODUnableToStart }, reasons.ToArray());
        }
    }
}
