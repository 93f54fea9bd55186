using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Xunit;

namespace ValreDor.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Prefix printed when a chat link is opened; the expected cleaned number is appended to
        /// it.
        /// </summary>
        const string Chat = "open: http://api.whatsapp.com/send?phone=";
        const string Ask = "permission: android.permission.READ_CALL_LOG? allow/deny";

        // A dialog that is not answered as the test expects blocks its caller: fail instead of waiting forever
        static T Within<T>(Func<T> call)
        {
            // Run on another task so the one-minute wait below can give up on a blocked dialog.
            Task<T> task = Task.Run(call);
            Assert.True(task.Wait(TimeSpan.FromMinutes(1)), "The app stopped responding");
            // A failure inside the call surfaces here wrapped in an AggregateException.
            return task.Result;
        }

        static string Run(params string[] lines) => Within(() => Phone.Run(lines));

        /// <summary>
        /// Each expected text must occur after the end of the previous match; matches are
        /// substrings, not whole lines.
        /// </summary>
        static void InOrder(string output, params string[] expected)
        {
            int at = 0;
            foreach (string text in expected)
            {
                at = output.IndexOf(text, at);
                Assert.True(at >= 0, "'" + text + "' not next in:" + Environment.NewLine + output);
                // Moving past the match stops one occurrence from satisfying two expectations.
                at += text.Length;
            }
        }

        [Fact]
        public void StartHidesHistoryAndBringsBackLastIsd()
        {
            // The first run sends so the ISD is kept; the second, separate run must show it
            // restored, which relies on state outside what Phone.Main clears.
            Run("type txtISD 44", "type txtPhone 7911123456", "tap btnSend");
            InOrder(Run("show"), "txtISD | 44 | Teal", "btnHistory |  |  |  | Gone");
        }

        [Fact]
        public void TypingColoursFieldsAndSendIcon()
        {
            // "type txtISD" with no text sets the field to empty.
            string output = Run("type txtISD", "type txtPhone 1234567", "show", "type txtISD 91", "type txtPhone 12345678", "show");
            InOrder(output, "txtISD |  | Tomato", "txtPhone | 1234567 | Tomato", "btnSend |  |  | iconsend |",
                "txtISD | 91 | Teal", "txtPhone | 12345678 | Teal", "btnSend |  |  | iconsend2 |");
        }

        [Fact]
        public void SendOpensChatAndFinishes()
        {
            // The space in the phone is dropped and ISD 91 is put in front: 919876543210.
            InOrder(Run("type txtISD 91", "type txtPhone 98765 43210", "tap btnSend"), Chat + "919876543210", "finished: MainActivity");
        }

        [Fact]
        public void SendRejectsMissingIsdAndShortPhone()
        {
            string output = Run("type txtISD", "type txtPhone 98765 43210", "tap btnSend", "type txtISD 91", "type txtPhone 1234567", "tap btnSend");
            InOrder(output, "toast: Invalid ISD", "toast: Invalid Phone Number");
            Assert.DoesNotContain("open:", output);
        }

        [Fact]
        public void PastePutsIsdOnlyBeforeNumbersOfTenDigitsOrFewer()
        {
            // "98765-43210" has 10 digits and gets ISD 91; "+44 7911 123456" has 12 and is used as
            // it stands.
            string output = Run("type txtISD 91", "copy 98765-43210", "tap btnPaste", "copy +44 7911 123456", "tap btnPaste");
            InOrder(output, Chat + "919876543210", Chat + "447911123456");
        }

        [Fact]
        public void PasteRejectsTextAndEmptyClipboard()
        {
            // "copy" with nothing after it empties the clipboard.
            string output = Run("copy hello", "tap btnPaste", "copy", "tap btnPaste");
            InOrder(output, "toast: Number copied in clipboard is not valid", "toast: Number not copied in clipboard");
        }

        [Fact]
        public void ShareOpensChooser()
        {
            Assert.Contains("chooser: Tell Friend about Any WhatsApp | Any WhatsApp | A great app for Whatsapp http://www.valredor.com", Run("tap btnShare"));
        }

        [Fact]
        public void WebsiteOpensBrowser()
        {
            Assert.Contains("open: http://www.valredor.com", Run("tap lblWebsite"));
        }

        [Fact]
        public void HistoryListsOneTilePerNumberNewestFirstAndTileOpensChat()
        {
            // One hundred outgoing calls to distinct numbers, all older than the three calls
            // below.
            string[] older = Enumerable.Range(1, 100).Select(i => "call " + (5550000 + i) + " 2 " + (1765000000000 + i)).ToArray();
            string output = Run(older.Concat(new[] { "call +919876543210 1 1765400000000 Asha", "call 0201234567 3 1765500000000",
                "call +919876543210 2 1765300000000", "start frmHistory", "allow", "show", "tap lblName 2" }).ToArray());
            // Formatted in local time as the app does, so the test holds in any time zone.
            string date = DateTimeOffset.FromUnixTimeMilliseconds(1765400000000).LocalDateTime.ToString("dd-MMM-yy HH:mm", CultureInfo.InvariantCulture);
            // Newest first: 0201234567, then Asha; the older +91 call is merged into Asha's tile,
            // which shows the newer date, and "tap lblName 2" taps that tile.
            InOrder(output, "toast: Please grant Call Log permission.", Ask, "progress: Reading call history, wait...",
                "lblName | 0201234567", "lblType | Missed", "lblName | Asha", "lblNumber | +919876543210", "lblDate | " + date, "lblType | Incoming",
                Chat + "919876543210");
            Assert.Equal(101, output.Split('\n').Count(line => line.StartsWith("lblName |")));
        }

        [Fact]
        public void HistoryDeniedAsksAgainOnYesAndClosesOnNo()
        {
            string dialog = "dialog: Call Log Permission Required. | Permission require to ONLY show recent call list. Yes: Proceed No: Cancel | Yes/No";
            // Deny, then Yes asks again; deny again, then No closes the screen without reading the
            // log.
            string output = Run("start frmHistory", "deny", "Yes", "deny", "No");
            InOrder(output, Ask, dialog, Ask, dialog, "finished: frmHistory");
            Assert.DoesNotContain("progress:", output);
        }

        [Fact]
        public void MessageBoxToastsOrReturnsTheButtonPressed()
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader("OK\nCancel"));
            // Text alone gives a toast and returns None without reading input, so "OK" is left for
            // the next dialog.
            Assert.Equal(DialogResult.None, MyMessageBox.Show("Saved"));
            Assert.Equal(DialogResult.OK, Within(() => MyMessageBox.Show("Failed", null, "Error", MessageBoxButtons.OK)));
            Assert.Equal(DialogResult.Cancel, Within(() => MyMessageBox.Show("Go?", null, "Ask", MessageBoxButtons.YesNoCancel)));
            InOrder(output.ToString(), "toast: Saved", "dialog: Error | Failed | OK", "dialog: Ask | Go? | Yes/No/Cancel");
        }

        [Fact]
        public void GVTabCleansPhonesAddsAndClearsViews()
        {
            Assert.Equal("919876543210", " +91 (98765) 432-10".CleanPhone());
            // The outer panel needs a real context to inflate the tile; the inner views use null.
            LinearLayout panel = new LinearLayout(new Android.Content.Context());
            LinearLayout inner = new LinearLayout(null);
            inner.AddView(new WebView(null));
            panel.AddView(inner);
            View tile = panel.AddViewFromXML(Resource.Layout.tile);
            // The inner layout plus the inflated tile.
            Assert.Equal(2, panel.ChildCount);
            Assert.NotNull(tile.FindViewById<TextView>(Resource.Id.lblName));
            panel.AllClear();
            Assert.Equal(0, panel.ChildCount);
            // AllClear also empties nested groups, not only the direct children.
            Assert.Equal(0, inner.ChildCount);
            Console.SetIn(new StringReader("OK"));
            // Setting UiThread to the worker thread makes RunOnUiThread run actions inline; the
            // single "OK" line is the only answer any dialog can get.
            Assert.False(Within(() => { Phone.UiThread = System.Threading.Thread.CurrentThread; return GVTab.RunParallel(new Android.App.Activity(), null, "Wait"); }));
        }
    }
}
