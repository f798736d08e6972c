using System;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using NUnit.Framework;

namespace TalleZo.Tests
{
    /// <summary>
    /// The helper calls that Utils offers, through the real FormMain where a call takes one
    /// </summary>
    [TestFixture]
    public class UtilsTests
    {
        /// <summary>
        /// The per-user Run key, created before the auto-start test so that it exists.
        /// </summary>
        private const string RUN_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private FormMain Main;

        [SetUp]
        public void CreateMainWindow()
        {
            // The window is not shown unless a test calls Show itself.
            Main = new FormMain();
        }

        [TearDown]
        public void CloseMainWindow()
        {
            Main.Dispose();
        }

        /// <summary>
        /// Run Call, closing the message box it shows; gives the box's title, or null for none
        /// </summary>
        private static string CloseMessageBox(Action Call)
        {
            string Title = null;
            // This is registered before Call because a message box blocks until it closes; Title
            // stays null if no box appears.
            Ui.WhenShown(Ui.IsMessageBox, F => { Title = F.Text; F.Close(); });
            Call();
            Application.DoEvents();
            return Title;
        }

        [Test]
        public void FileNamesAreStampedInTheirFolders()
        {
            // The folders are deleted first, so the test proves that the Make helpers create them
            // again.
            Directory.Delete(Utils.GetPendingDirectory(), true);
            Directory.Delete(Utils.GetLogDirectory(), true);
            string Pending = Utils.MakePendingFilename(3);
            string Log = Utils.MakeLogFileName();

            Assert.IsTrue(Directory.Exists(Path.GetDirectoryName(Pending)));
            Assert.IsTrue(Directory.Exists(Path.GetDirectoryName(Log)));
            Assert.AreEqual(Path.Combine(Utils.GetDataDirectory(), "Pending"), Path.GetDirectoryName(Pending));
            Assert.AreEqual(Path.Combine(Utils.GetDataDirectory(), "Logs"), Path.GetDirectoryName(Log));
            // A pending name is the date and time stamp, the number passed in and .xml, so 3 gives
            // a name ending in .3.xml.
            StringAssert.IsMatch(@"^\d{8}_\d{6}\.3\.xml$", Path.GetFileName(Pending));
            StringAssert.IsMatch(@"^\d{8}_\d{6}\.log$", Path.GetFileName(Log));
            Assert.AreEqual(Path.Combine(Utils.GetPendingDirectory(), "new_scans.xml"), Utils.GetScanFilename());
        }

        [Test]
        public void RenamePendingFileTagsBeforeTheExtension()
        {
            Ui.MakePending("20260101_000000.1.xml", "20260101_000000.2.xml");
            string Dir = Utils.GetPendingDirectory();

            Assert.AreEqual(Path.Combine(Dir, "20260101_000000.1.RemoveItems.xml"), Utils.RenamePendingFile(Main,
                Path.Combine(Dir, "20260101_000000.1.xml"), SendTypeEnum.RemoveItems));
            // The tag goes before the extension, and renaming a None file replaces its tag instead
            // of adding another, e.g. .2.None.xml becomes .2.AddItems.xml.
            string NoneFile = Utils.RenamePendingFile(Main, Path.Combine(Dir, "20260101_000000.2.xml"), SendTypeEnum.None);
            Assert.AreEqual(Path.Combine(Dir, "20260101_000000.2.None.xml"), NoneFile);
            Assert.AreEqual(Path.Combine(Dir, "20260101_000000.2.AddItems.xml"),
                Utils.RenamePendingFile(Main, NoneFile, SendTypeEnum.AddItems));
            CollectionAssert.AreEquivalent(new[] { "20260101_000000.1.RemoveItems.xml", "20260101_000000.2.AddItems.xml" },
                Directory.GetFiles(Dir).Select(Path.GetFileName));

            string Gone = Path.Combine(Dir, "gone.xml");
            // For a missing file the given path comes back unchanged, without an exception.
            Assert.AreEqual(Gone, Utils.RenamePendingFile(Main, Gone, SendTypeEnum.PlaceOrder));
        }

        [Test]
        public void GetSendTypeFollowsPermissions()
        {
            Main.Show();
            // When only RemoveItems is granted it is returned without asking; a mask of only
            // PlaceOrder yields None and logs the no-permissions line.
            Assert.AreEqual(SendTypeEnum.RemoveItems, Utils.GetSendType(Main, PermissionsEnum.RemoveItems, "x.xml"));
            Assert.AreEqual(SendTypeEnum.None, Utils.GetSendType(Main, PermissionsEnum.PlaceOrder, "x.xml"));
            StringAssert.Contains("User has no permissions.", Ui.LatestLog());
            // The same call made from a worker thread gives the same result.
            Assert.AreEqual(SendTypeEnum.RemoveItems,
                Ui.OnWorker(() => Utils.GetSendType(Main, PermissionsEnum.RemoveItems, "x.xml")));
        }

        [Test]
        public void FormatXMLForLoggingMasksTheFirstPasswordOnly()
        {
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml("<login><password>secret</password><next><password>other</password></next></login>");
            string Logged = Utils.FormatXMLForLogging(Doc);

            StringAssert.Contains("<password>********</password>", Logged);
            StringAssert.Contains("<password>other</password>", Logged);
            Assert.IsFalse(Logged.Contains("secret"));
            // Only the logged text is masked; the document passed in keeps its first password.
            Assert.AreEqual("secret", Doc.SelectSingleNode("//password").InnerText);
        }

        [Test]
        public void AddFileToZipReplacesAnEntryOfTheSameName()
        {
            string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Dir);
            string Zip = Path.Combine(Dir, "logs.zip"), Added = Path.Combine(Dir, "a.log");
            File.WriteAllText(Added, "first");
            Utils.AddFileToZip(Zip, Added);
            File.WriteAllText(Added, "second");
            // The second add under the same name replaces the entry, so the archive holds one part
            // with the newer content.
            Utils.AddFileToZip(Zip, Added);

            using (Package Archive = Package.Open(Zip, FileMode.Open, FileAccess.Read))
            {
                PackagePart Part = Archive.GetParts().Single();
                using (StreamReader Reader = new StreamReader(Part.GetStream()))
                {
                    Assert.AreEqual("second", Reader.ReadToEnd());
                }
                StringAssert.EndsWith("a.log", Part.Uri.ToString());
            }
        }

        [Test]
        public void LoginInfoIsSavedProtected()
        {
            Assert.IsTrue(Utils.SaveLoginInfo("bob", "pa55", LoginModeEnum.AutoLogin));
            Utils.RetrieveNameAndPassword(out string Name, out string Password, out LoginModeEnum Mode);
            Assert.AreEqual(new object[] { "bob", "pa55", LoginModeEnum.AutoLogin }, new object[] { Name, Password, Mode });

            Properties.Settings Fresh = new Properties.Settings();
            Assert.AreEqual("bob", Fresh.UserName);
            Assert.AreEqual((int)LoginModeEnum.AutoLogin, Fresh.LoginMode);
            // The saved password never appears in plain text, and Unprotect turns it back into the
            // original.
            Assert.IsFalse(Fresh.UserPassword.Contains("pa55"));
            Assert.AreEqual("pa55", Utils.Unprotect(Fresh.UserPassword));

            bool Saved = true;
            // A blank user name is rejected: the call returns false, shows an error box, and the
            // saved name is left unchanged.
            string Title = CloseMessageBox(() => Saved = Utils.SaveLoginInfo(" ", "x", LoginModeEnum.PromptFillName));
            Assert.IsFalse(Saved);
            Assert.AreEqual(Application.ProductName + ": Error", Title);
            Assert.AreEqual("bob", new Properties.Settings().UserName);
        }

        [Test]
        public void AutoStartupTurnsOnAndOff()
        {
            // Windows always has this key; a fresh Mono profile does not
            Registry.CurrentUser.CreateSubKey(RUN_KEY).Dispose();
            // Turning auto-start on and then off must be reflected each time by GetAutoStartup.
            Utils.SetAutoStartup(Main, true);
            Assert.IsTrue(Utils.GetAutoStartup(Main));
            Utils.SetAutoStartup(Main, false);
            Assert.IsFalse(Utils.GetAutoStartup(Main));
        }

        [Test]
        public void CopyrightRangeEndsInTheCurrentYear()
        {
            Utils.GetCompanyProductVersion(out _, out _, out _, out string Copyright);
            // Every four-digit year range must end in the current year, and there must be at least
            // one such range.
            MatchCollection Ranges = Regex.Matches(Copyright, @"\d{4}-(\d{4})");
            Assert.Greater(Ranges.Count, 0);
            foreach (Match Range in Ranges)
            {
                Assert.AreEqual(DateTime.Now.Year.ToString(), Range.Groups[1].Value);
            }
        }

        [Test]
        public void NicePositionFormKeepsTheWindowOnScreen()
        {
            // (0,0) counts as no saved position and gives the default (200,200); a point on screen
            // is kept, and one far off screen falls back to the default.
            Utils.NicePositionForm(Main, new Point(0, 0));
            Assert.AreEqual(new Point(200, 200), Main.Location);
            Utils.NicePositionForm(Main, new Point(50, 60));
            Assert.AreEqual(new Point(50, 60), Main.Location);
            Utils.NicePositionForm(Main, new Point(-20000, -20000));
            Assert.AreEqual(new Point(200, 200), Main.Location);
        }

        [Test]
        public void LaunchProcessReportsAMissingProgram()
        {
            // An existing program returns true; a missing one shows an error box titled with the
            // product name and returns false.
            Assert.IsTrue(Utils.LaunchProcess("/bin/true"));
            bool Launched = true;
            Assert.AreEqual(Application.ProductName + ": Error",
                CloseMessageBox(() => Launched = Utils.LaunchProcess("/no/such/program")));
            Assert.IsFalse(Launched);
        }

        [Test]
        public void EmbeddedImagesLoad()
        {
            Assert.Greater(Utils.GetApplicationLogo().Width, 0);
            Assert.Greater(Utils.GetLauncherLogo().Width, 0);
            Icon AppIcon = Utils.GetApplicationIcon();
            Assert.Greater(AppIcon.Width, 0);
            // The same Icon instance comes back from both calls, so the icon is loaded once and
            // reused.
            Assert.AreSame(AppIcon, Utils.GetApplicationIcon());
        }

        [Test]
        public void DeleteOldLogFilesKeepsTwoWeeks()
        {
            string Old = Path.Combine(Utils.GetLogDirectory(), "old.log");
            string Recent = Path.Combine(Utils.GetLogDirectory(), "recent.log");
            File.WriteAllText(Old, "");
            File.WriteAllText(Recent, "");
            // Under Mono, CreationTime follows the last write time
            File.SetLastWriteTime(Old, DateTime.Now.AddDays(-15));

            // Pruning logs through the window's LOG; the file last written 15 days ago is deleted,
            // and the new one is kept.
            Utils.DeleteOldLogFiles(Main.LOG);

            Assert.IsFalse(File.Exists(Old));
            Assert.IsTrue(File.Exists(Recent));
        }
    }
}
