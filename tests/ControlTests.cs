/*
 * Drives NumericEntry, Parms and TraceControl through PerformClick on their own buttons, with each
 * one shown first so the clicks act as a user's would. Buttons are found by exact text or, for
 * trace buttons, by Tag. Results are read back from the value, choice, visibility, dialog result
 * or a raised event.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WiMax.Tests
{
    // The dialogs and controls the views are made of, driven through their buttons.
    public class ControlTests
    {
        static Button Key(Control pad, string text)
        {
            // Single throws when no direct child button, or more than one, has exactly this text.
            return pad.Controls.OfType<Button>().Single(b => b.Text == text);
        }

        [Fact]
        public void KeypadFillsNumericEntry()
        {
            using (NumericEntry ne = new NumericEntry())
            {
                ne.Show();
                NumPad pad = ne.Controls.Find("pNumPad", false)[0].Controls.OfType<NumPad>().Single();
                // These keys must come out as 12.5, despite the second point and the trailing
                // backspace key.
                foreach (string k in new[] { "1", "2", ".", "5", ".", "7", "<-" })
                    Key(pad, k).PerformClick();
                // The point key is a decimal point under a culture whose decimal mark is a comma too
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // The old culture is restored in finally, so a failed assert does not leave de-DE
                // on the thread for later tests.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try { Assert.Equal(12.5, ne.GetDouble()); }
                finally { Thread.CurrentThread.CurrentCulture = culture; }
                Key(pad, "CLR").PerformClick();
                Assert.Equal(0.0, ne.GetDouble());
                Key(pad, "CANCEL").PerformClick();
                Assert.False(ne.Visible);
                Assert.NotEqual(DialogResult.OK, ne.DialogResult);
            }
            // A fresh entry is used because the first one was cancelled and hidden.
            using (NumericEntry ne = new NumericEntry())
            {
                ne.Show();
                Key(ne.Controls.Find("pNumPad", false)[0].Controls.OfType<NumPad>().Single(), "OK").PerformClick();
                Assert.Equal(DialogResult.OK, ne.DialogResult);
            }
        }

        [Fact]
        public void ParmsButtonGivesItsChoice()
        {
            using (Parms p = new Parms(WiMax.BW_10000))
            {
                p.Show();
                ((Button)p.Controls.Find("b875", false)[0]).PerformClick();
                Assert.Equal(WiMax.BW_8750, p.Choice);
                Assert.False(p.Visible);
            }
        }

        [Fact]
        public void TraceControlClickSetsTheColumnState()
        {
            using (Form f = new Form())
            {
                TraceControl tc = new TraceControl(f);
                byte[] state = null;
                tc.Return += (s, e) => state = e.State;
                f.Show();
                // Tag / 256 picks the column, so this keeps only column 1. MainFormTests uses 256
                // + 1 for PEAK and 256 + 4 for OFF in that column.
                ColorButton[] column = tc.Controls.OfType<ColorButton>().Where(b => (int)b.Tag / 256 == 1).ToArray();
                column.Single(b => b.Text == "PEAK").PerformClick();
                column.Single(b => b.Text == "AVG").PerformClick();
                Assert.Equal(TraceControl.STATE_AVERAGE, state[1]);
                Assert.Equal(4, state[0]);
                // Only the last button clicked shows PushColor, so the column acts as one choice.
                Assert.All(column, b => Assert.Equal(b.Text == "AVG" ? b.PushColor : b.PopColor, b.BackColor));
            }
        }
    }
}
