/*
 * Drives the calibration dialog through its constructor and through controls found by name. The
 * tests check the texts it opens with, the factors that OK and Cancel leave behind, the refusal of
 * unreadable entries and which key presses are swallowed. Each test opens its own dialog
 * non-modally through Open, so clicks and handlers run at once on the test thread.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace eMotionEDFViewer.Tests
{
    /// <summary>
    /// Opens the real dialog as its host does, with the resource manager over the shipped strings.
    /// All tests stay in this one class, so xunit runs them one after another.
    /// </summary>
    public class MmGridCalibrationTests
    {
        private readonly ResourceManager resources =
            new ResourceManager("eMotionEDFViewer.Strings", typeof(MmGridCalibration).Assembly);

        /// <summary>
        /// Show rather than ShowDialog keeps the call from blocking, so the test can fill in and
        /// click controls afterwards; a form shown this way is disposed when it closes, which the
        /// IsDisposed asserts rely on.
        /// </summary>
        private MmGridCalibration Open(float oldPixelHeight, float oldPixelWidth)
        {
            MmGridCalibration dialog = new MmGridCalibration(this.resources, oldPixelHeight, oldPixelWidth);
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Looks only among the dialog's direct children, by Name; the cast throws if the control
        /// has another type.
        /// </summary>
        private static T Find<T>(Form dialog, string name) where T : Control
        {
            return (T)dialog.Controls[name];
        }

        [Fact]
        public void OpenShowsTheResourceTextsAndTheOldSize()
        {
            // Fixes the culture so the expected numbers use a dot as decimal mark.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            MmGridCalibration dialog = this.Open(0.25f, 0.25f);

            Assert.Equal("Measure the blue rectangle and write the values below", dialog.Text);
            Assert.Equal("Width (mm)", Find<Label>(dialog, "labelWidth").Text);
            Assert.Equal("Height (mm)", Find<Label>(dialog, "labelHeight").Text);
            Assert.Equal("OK", Find<Button>(dialog, "buttonOK").Text);
            Assert.Equal("Cancel", Find<Button>(dialog, "buttonCancel").Text);
            // At 0.25 mm per pixel, 190.00 and 112.50 mean 760 by 450 pixels; the factors of 0.25
            // expected after OK match 190 / 760 and 112.5 / 450.
            Assert.Equal("190.00", Find<DomainUpDown>(dialog, "domainUpDownWidth").Text);
            Assert.Equal("112.50", Find<DomainUpDown>(dialog, "domainUpDownHeight").Text);
            dialog.Close();
        }

        [Fact]
        public void OkTurnsMillimetresIntoFactorsAndCloses()
        {
            MmGridCalibration dialog = this.Open(1f, 1f);
            Find<DomainUpDown>(dialog, "domainUpDownWidth").Text = "190";
            // Both this comma and the dot in the later test are accepted as decimal marks.
            Find<DomainUpDown>(dialog, "domainUpDownHeight").Text = "112,5";

            Find<Button>(dialog, "buttonOK").PerformClick();

            Assert.True(dialog.IsDisposed);
            // The factors stay readable after disposal, and they do not depend on the old factors
            // of 1 that were passed in.
            Assert.Equal(0.25f, dialog.PixelWidth);
            Assert.Equal(0.25f, dialog.PixelHeight);
        }

        [Fact]
        public void OkRefusesAnUnreadableEntryUntilItIsCorrected()
        {
            MmGridCalibration dialog = this.Open(0.25f, 0.25f);
            DomainUpDown height = Find<DomainUpDown>(dialog, "domainUpDownHeight");
            DomainUpDown width = Find<DomainUpDown>(dialog, "domainUpDownWidth");
            // Each unreadable entry is expected to raise its own message, hence the count of two
            // below.
            height.Text = "";
            width.Text = "1.2.3";

            // The error message is modal: a timer closes every other open form, and counts them.
            int messagesClosed = 0;
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer())
            {
                closer.Interval = 100;
                closer.Tick += (sender, e) =>
                {
                    // Copies the collection first, since closing a form changes
                    // Application.OpenForms during the loop.
                    foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
                    {
                        if (form != dialog)
                        {
                            form.Close();
                            messagesClosed++;
                        }
                    }
                };
                closer.Start();
                // Blocks while a message box is open; the timer's ticks still run inside that
                // box's message loop and close it.
                Find<Button>(dialog, "buttonOK").PerformClick();
                closer.Stop();
            }

            Assert.Equal(2, messagesClosed);
            Assert.False(dialog.IsDisposed);
            Assert.True(dialog.Visible);

            height.Text = "112.5";
            width.Text = "190";
            Find<Button>(dialog, "buttonOK").PerformClick();

            Assert.True(dialog.IsDisposed);
            Assert.Equal(0.25f, dialog.PixelHeight);
            Assert.Equal(0.25f, dialog.PixelWidth);
        }

        [Fact]
        public void CancelKeepsTheFactorsPassedIn()
        {
            MmGridCalibration dialog = this.Open(0.3f, 0.2f);
            Find<DomainUpDown>(dialog, "domainUpDownWidth").Text = "100";
            Find<DomainUpDown>(dialog, "domainUpDownHeight").Text = "100";

            Find<Button>(dialog, "buttonCancel").PerformClick();

            Assert.True(dialog.IsDisposed);
            Assert.Equal(0.3f, dialog.PixelHeight);
            Assert.Equal(0.2f, dialog.PixelWidth);
        }

        [Fact]
        public void LimiterHandlesEveryKeyButDigitsControlKeysAndDecimalMarks()
        {
            MmGridCalibration dialog = this.Open(0.25f, 0.25f);
            // OnKeyPress is protected, so reflection calls it, and the KeyPress handlers see each
            // character without real keyboard input; only the letter should come back handled.
            MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);

            foreach (string name in new[] { "domainUpDownWidth", "domainUpDownHeight" })
            {
                DomainUpDown box = Find<DomainUpDown>(dialog, name);
                foreach (char key in "a5.,\b")
                {
                    KeyPressEventArgs args = new KeyPressEventArgs(key);
                    onKeyPress.Invoke(box, new object[] { args });
                    Assert.True(args.Handled == (key == 'a'), name + " handled '" + key + "': " + args.Handled);
                }
            }
            dialog.Close();
        }
    }
}
