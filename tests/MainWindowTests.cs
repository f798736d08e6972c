/*
 * End-to-end tests of the main window: startup through Program.Main with the splash screen, which
 * files the list shows and in what order, how Send and Cancel tag the selected file, and how user
 * settings survive a save and reload. Dialogs are answered through Ui.WhenShown callbacks
 * registered before the call that shows them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace TalleZo.Tests
{
    /// <summary>
    /// The start, the main window's list, sending, and the settings that UserSettingsProvider keeps
    /// </summary>
    [TestFixture]
    public class MainWindowTests
    {
        [Test]
        public void StartShowsSplashThenMainWindow()
        {
            string SplashText = null;
            // Both callbacks are registered before Program.Main, because Main blocks in the
            // message loop until the main window closes.
            Ui.WhenShown(F => F is FormSplashScreen, F => SplashText = Ui.Find<Label>(F, "labelInitializing").Text);
            Ui.WhenShown(F => F is FormMain, F => F.Close());

            // Returns once the splash has closed itself and the main window is closed
            Program.Main();

            // The expected text is built from the product name, so the test does not depend on
            // that name.
            Utils.GetCompanyProductVersion(out _, out string Product, out _, out _);
            Assert.AreEqual("Initializing " + Product + ".  Please wait...", SplashText);
        }

        [Test]
        public void ListShowsWaitingFilesInTimeOrder()
        {
            // Action-tagged files are left out, and the untagged and None-tagged files are ordered
            // by their leading time stamp, not by their tag.
            Ui.MakePending("20260102_000000.1.xml", "20260101_000000.1.None.xml",
                "20260101_120000.1.RemoveItems.xml", "20260103_000000.1.AddItems.xml");
            using (FormMain Main = new FormMain())
            {
                Main.Show();
                CollectionAssert.AreEqual(new[] { "20260101_000000.1.None.xml", "20260102_000000.1.xml" },
                    Main.listBoxPendingItems.Items);
                Assert.IsFalse(Ui.Find<Button>(Main, "buttonSend").Enabled);
                // Nothing is selected after loading, so Send starts disabled and the count of two
                // is logged.
                StringAssert.Contains("Pending items found: 2", Ui.LatestLog());
            }
        }

        [Test]
        public void SendTagsTheFileAndCancelKeepsItListed()
        {
            Ui.MakePending("20260101_000000.1.xml", "20260102_000000.1.xml");
            // The stored action becomes the checked button, so pressing Send in the dialog picks
            // RemoveItems.
            Properties.Settings.Default.LastSelectedSendType = (int)SendTypeEnum.RemoveItems;
            using (FormMain Main = new FormMain())
            {
                Main.Show();
                Main.listBoxPendingItems.SelectedIndex = 0;
                Ui.WhenShown(F => F is FormSelectAction, F => Ui.Press(F, "buttonSend"));
                Ui.Press(Main, "buttonSend");

                // The file gets the RemoveItems tag, drops out of the list, and the status window
                // shows that action's default text.
                Assert.IsTrue(File.Exists(Path.Combine(Utils.GetPendingDirectory(), "20260101_000000.1.RemoveItems.xml")));
                CollectionAssert.AreEqual(new[] { "20260102_000000.1.xml" }, Main.listBoxPendingItems.Items);
                Assert.IsTrue(Main.StatusWindow.Visible);
                Assert.AreEqual("Items successfully removed from inventory.  ",
                    Ui.Find<Label>(Main.StatusWindow, "labelStatus").Text);

                // The reload cleared the selection, so the remaining file is selected again.
                Main.listBoxPendingItems.SelectedIndex = 0;
                Ui.WhenShown(F => F is FormSelectAction, F => Ui.Press(F, "buttonCancel"));
                Ui.Press(Main, "buttonSend");

                // Cancel renames the file with the None tag, and it stays in the list under its
                // new name.
                CollectionAssert.AreEqual(new[] { "20260102_000000.1.None.xml" }, Main.listBoxPendingItems.Items);
            }
        }

        [Test]
        public void UserSettingsOutliveTheInstance()
        {
            // With the settings file gone, a new Settings instance falls back to its defaults,
            // such as LoginMode PromptFillNone.
            File.Delete(Path.Combine(Utils.GetDataDirectory(), "UserSettings.xml"));
            Assert.AreEqual((int)LoginModeEnum.PromptFillNone, new Properties.Settings().LoginMode);

            Properties.Settings.Default.UserName = "alice";
            Properties.Settings.Default.LastCheckForUpdate = new DateTime(2026, 3, 4);
            Properties.Settings.Default.Save();

            // A new instance has to read what Save wrote to disk, not the cached Default object.
            Properties.Settings Fresh = new Properties.Settings();
            Assert.AreEqual("alice", Fresh.UserName);
            Assert.AreEqual(new DateTime(2026, 3, 4), Fresh.LastCheckForUpdate);
        }
    }
}
