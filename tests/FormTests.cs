/*
 * Tests for the select-action dialog and for the status window that FormMain creates. Modal
 * dialogs are driven by registering a Ui.WhenShown callback before ShowDialog blocks. The callback
 * inspects the open form and then presses a button to close it, and values gathered inside it are
 * asserted after the dialog returns. Properties.Settings.Default is shared between tests, so each
 * test that depends on LastSelectedSendType sets it first. Status window tests build a real
 * FormMain and show it, then check label, text box, OK button and size after each call.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace TalleZo.Tests
{
    /// <summary>
    /// The rules of the select-action dialog and of the status window that the main window owns
    /// </summary>
    [TestFixture]
    public class FormTests
    {
        /// <summary>
        /// The order is top to bottom in the dialog and matches the bool and ImageIndex arrays
        /// compared below; AddItems and SetQuantity both depend on the single AddItemsSetQuantity
        /// permission.
        /// </summary>
        private static readonly string[] ButtonNames = { "radioButtonPlaceOrder", "radioButtonRemoveItems",
            "radioButtonAddItems", "radioButtonSetQuantity", "radioButtonReceiveItem" };

        /// <summary>
        /// Show the dialog as the main window does, run Inspect while it is up, then press a button
        /// </summary>
        private static FormSelectAction ShowSelectAction(PermissionsEnum Mask, string ButtonName,
            Action<FormSelectAction> Inspect)
        {
            // The dialog is not disposed, so the caller can still read SelectedSendType after it
            // closes.
            FormSelectAction Dialog = new FormSelectAction(Mask);
            // The match compares with this instance only, so the callback fires for this dialog
            // and not for other forms that are shown.
            Ui.WhenShown(F => F == Dialog, F =>
            {
                Inspect(Dialog);
                Ui.Press(Dialog, ButtonName);
            });
            Dialog.ShowDialog();
            return Dialog;
        }

        private static bool[] Visible(Form Dialog)
        {
            // This is read while the dialog is up; a hidden radio button reports false.
            return ButtonNames.Select(Name => Ui.Find<RadioButton>(Dialog, Name).Visible).ToArray();
        }

        [Test]
        public void MissingPermissionsHideButtonsAndShrinkTheForm()
        {
            // Filled inside the callbacks, because the dialog has to stay open while its controls
            // are measured.
            int FullHeight = 0, Pitch = 0, Height = 0;
            bool[] Shown = null;
            ShowSelectAction(PermissionsEnum.PlaceOrder | PermissionsEnum.RemoveItems |
                PermissionsEnum.AddItemsSetQuantity | PermissionsEnum.ReceiveItems, "buttonCancel", Dialog =>
            {
                FullHeight = Dialog.Height;
                // Pitch is the vertical step between two adjacent radio buttons, e.g. tops of 20
                // and 50 give 30.
                Pitch = Ui.Find<RadioButton>(Dialog, "radioButtonRemoveItems").Top -
                    Ui.Find<RadioButton>(Dialog, "radioButtonPlaceOrder").Top;
                CollectionAssert.AreEqual(new[] { true, true, true, true, true }, Visible(Dialog));
            });
            ShowSelectAction(PermissionsEnum.RemoveItems | PermissionsEnum.ReceiveItems, "buttonCancel", Dialog =>
            {
                Height = Dialog.Height;
                Shown = Visible(Dialog);
            });

            // Without PlaceOrder and AddItemsSetQuantity, the first, third and fourth buttons are
            // hidden.
            CollectionAssert.AreEqual(new[] { false, true, false, false, true }, Shown);
            Assert.Greater(Pitch, 0);
            // Each hidden button removes one pitch from the form, so three hidden buttons with a
            // pitch of 30 make it 90 shorter.
            Assert.AreEqual(FullHeight - 3 * Pitch, Height);
        }

        [Test]
        public void StoredActionIsCheckedOnlyWhileItsButtonIsVisible()
        {
            Properties.Settings.Default.LastSelectedSendType = (int)SendTypeEnum.SetQuantity;
            FormSelectAction Shown = ShowSelectAction(PermissionsEnum.PlaceOrder | PermissionsEnum.AddItemsSetQuantity,
                "buttonCancel", Dialog =>
            {
                // ImageIndex 1 marks the checked button and 0 the others; the stored SetQuantity
                // button is visible because AddItemsSetQuantity is granted, so the fourth entry is
                // 1.
                CollectionAssert.AreEqual(new[] { 0, 0, 0, 1, 0 },
                    ButtonNames.Select(Name => Ui.Find<RadioButton>(Dialog, Name).ImageIndex));
                Ui.Find<RadioButton>(Dialog, "radioButtonAddItems").PerformClick();
                Assert.AreEqual(1, Ui.Find<RadioButton>(Dialog, "radioButtonAddItems").ImageIndex);
                Assert.AreEqual(0, Ui.Find<RadioButton>(Dialog, "radioButtonSetQuantity").ImageIndex);
            });
            // Even after Cancel, SelectedSendType reports the checked button; FormMain ignores it
            // because it reads the value only on OK.
            Assert.AreEqual(SendTypeEnum.AddItems, Shown.SelectedSendType);

            // Both SetQuantity and AddItems are hidden under this mask, so RemoveItems, the top
            // visible button, ends up checked.
            Shown = ShowSelectAction(PermissionsEnum.RemoveItems | PermissionsEnum.ReceiveItems, "buttonCancel",
                Dialog => Assert.IsTrue(Ui.Find<RadioButton>(Dialog, "radioButtonRemoveItems").Checked));
            Assert.AreEqual(SendTypeEnum.RemoveItems, Shown.SelectedSendType);
        }

        [Test]
        public void SendStoresTheSelectedActionAsInt()
        {
            // Starting from None means the assertion can pass only if pressing Send writes the
            // setting.
            Properties.Settings.Default.LastSelectedSendType = (int)SendTypeEnum.None;
            ShowSelectAction(PermissionsEnum.ReceiveItems, "buttonSend", Dialog => { });
            // The value is read through the indexer so the stored object itself is compared, and
            // it must equal the int value of ReceiveItems.
            Assert.AreEqual((int)SendTypeEnum.ReceiveItems, Properties.Settings.Default["LastSelectedSendType"]);
        }

        [Test]
        public void MultiLineMessageGrowsTheFormUntilTheNextMessageOrClose()
        {
            using (FormMain Main = new FormMain())
            {
                FormStatusWindow Status = Main.StatusWindow;
                Main.Show();
                Status.SetMessage("One line");
                // These values are the baseline for a one-line message, against which growth and
                // restore are measured.
                int Height = Status.Height, ButtonTop = Ui.Find<Button>(Status, "buttonOK").Top;
                Assert.AreEqual("One line", Ui.Find<Label>(Status, "labelStatus").Text);
                Assert.IsFalse(Ui.Find<Button>(Status, "buttonOK").Visible);
                Assert.IsFalse(Ui.Find<TextBox>(Status, "textBoxMultiMsg").Visible);

                // Both a following plain message and closing the window must undo the growth, so
                // the same checks run once for each.
                foreach (Action Restore in new Action[] { () => Status.SetMessage("Next"), () => Status.CloseStatusWindow() })
                {
                    Status.SetMessage("First" + Environment.NewLine + "Second");
                    TextBox Lines = Ui.Find<TextBox>(Status, "textBoxMultiMsg");
                    // For a multi-line message the label switches to a fixed heading, and the text
                    // goes into the multi-line box.
                    Assert.AreEqual("Messages:", Ui.Find<Label>(Status, "labelStatus").Text);
                    Assert.IsTrue(Lines.Visible);
                    Assert.Greater(Status.Height, Height);
                    // The OK button moves down by exactly the growth, e.g. a form that grows by 60
                    // moves the button down 60.
                    Assert.AreEqual(Status.Height - Height, Ui.Find<Button>(Status, "buttonOK").Top - ButtonTop);

                    Restore();
                    Assert.AreEqual(Height, Status.Height);
                    Assert.AreEqual(ButtonTop, Ui.Find<Button>(Status, "buttonOK").Top);
                    // Lines still refers to the box found before Restore, so this checks that the
                    // same control was hidden.
                    Assert.IsFalse(Lines.Visible);
                }
                // The last pass ran CloseStatusWindow, which leaves the window hidden.
                Assert.IsFalse(Status.Visible);
            }
        }

        [Test]
        public void PromptedMessageStaysUpUntilOkOverrideOrPlainMessage()
        {
            using (FormMain Main = new FormMain())
            {
                Main.Show();
                // The true argument asks for the OK prompt, which keeps the message up until the
                // user responds.
                Main.StatusWindow.SetMessage("Read this", true);
                Assert.IsTrue(Ui.Find<Button>(Main.StatusWindow, "buttonOK").Visible);
                // A plain close leaves the prompted message showing.
                Main.StatusWindow.CloseStatusWindow();
                Assert.IsTrue(Main.StatusWindow.Visible);
                Ui.Press(Main.StatusWindow, "buttonOK");
                Assert.IsFalse(Main.StatusWindow.Visible);

                Main.StatusWindow.SetMessage("Read this too", true);
                // Passing true closes the window even while the prompt is waiting.
                Main.StatusWindow.CloseStatusWindow(true);
                Assert.IsFalse(Main.StatusWindow.Visible);

                Main.StatusWindow.SetMessage("Read this last", true);
                // A plain message replaces the prompt, so a later plain close hides the window
                // again.
                Main.StatusWindow.SetMessage("Replaced without OK");
                Main.StatusWindow.CloseStatusWindow();
                Assert.IsFalse(Main.StatusWindow.Visible);
            }
        }

        [Test]
        public void LineBreaksOnlyMessageIsLoggedAndIgnored()
        {
            using (FormMain Main = new FormMain())
            {
                Main.Show();
                Main.StatusWindow.SetMessage("Kept");
                // A message made only of line breaks counts as empty: the earlier text stays, and
                // an error line goes to the latest log.
                Main.StatusWindow.SetMessage(Environment.NewLine + Environment.NewLine);
                Assert.AreEqual("Kept", Ui.Find<Label>(Main.StatusWindow, "labelStatus").Text);
                StringAssert.Contains("ERROR, Status Window:  Got empty message", Ui.LatestLog());
            }
        }

        [Test]
        public void SetMessageFromWorkerRunsOnTheMainThread()
        {
            using (FormMain Main = new FormMain())
            {
                Main.Show();
                // The label is read right after the worker returns, so it must already have been
                // updated on the form's thread by then.
                Ui.OnWorker(() => { Main.StatusWindow.SetMessage("From worker"); return 0; });
                Assert.AreEqual("From worker", Ui.Find<Label>(Main.StatusWindow, "labelStatus").Text);
            }
        }

        [Test]
        public void SuccessMessageShowsExtraInfoByAction()
        {
            using (FormMain Main = new FormMain())
            {
                Main.Show();
                string NL = Environment.NewLine;
                // With extra info for RemoveItems, the box holds the default line, two line breaks
                // and then the extra text.
                Main.StatusWindow.ShowSuccessMessage(SendTypeEnum.RemoveItems, "3 items");
                Assert.AreEqual("Items successfully removed from inventory.  " + NL + NL + "3 items",
                    Ui.Find<TextBox>(Main.StatusWindow, "textBoxMultiMsg").Text);

                // Each case gives the action, the extra text and the expected label: for AddItems
                // and PlaceOrder the extra text replaces the default line, and empty extra text
                // falls back to it.
                var Expected = new[]
                {
                    Tuple.Create(SendTypeEnum.RemoveItems, "", "Items successfully removed from inventory.  "),
                    Tuple.Create(SendTypeEnum.AddItems, "Added 3", "Added 3"),
                    Tuple.Create(SendTypeEnum.AddItems, "", "Items successfully added to inventory.  "),
                    Tuple.Create(SendTypeEnum.PlaceOrder, "Order 7", "Order 7"),
                    Tuple.Create(SendTypeEnum.ReceiveItems, "", "Success.  ")
                };
                foreach (var Case in Expected)
                {
                    Main.StatusWindow.ShowSuccessMessage(Case.Item1, Case.Item2);
                    Assert.AreEqual(Case.Item3, Ui.Find<Label>(Main.StatusWindow, "labelStatus").Text, Case.ToString());
                    // Every success message here waits for OK.
                    Assert.IsTrue(Ui.Find<Button>(Main.StatusWindow, "buttonOK").Visible);
                }
            }
        }
    }
}
