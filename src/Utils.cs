using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;
using Application = System.Windows.Forms.Application;

namespace TalleZo
{
    /// <summary>
    /// Helpers for file naming and storage, send-type tagging, logging, start-at-login, window
    /// placement, embedded images and per-user password protection.
    /// </summary>
    static class Utils
    {
        #region delegates
        private delegate SendTypeEnum SendTypeCallBack(FormMain Parent,
            PermissionsEnum Permissions,
            string PendingFile);
        #endregion

        /// <summary>
        /// Fixed-width and ordered from year down to second, so sorting these names as text also
        /// sorts them by time; names made within the same second are identical.
        /// </summary>
        public const string FILE_DATETIME_FORMAT = "yyyyMMdd_HHmmss";

        private static Icon AppIcon;
        private const long BUFFER_SIZE = 4 * 1024;

        /// <summary>
        /// Make a standard timestamped filename for the log files
        /// </summary>
        public static string MakeLogFileName()
        {
            string LogDir = Utils.GetLogDirectory();
            DateTime now = DateTime.Now;
            string ts = now.ToString(FILE_DATETIME_FORMAT);

            return Path.Combine(LogDir, ts) + ".log";
        }

        /// <summary>
        /// Gets the name of the file containing any new barcodes
        /// that need to be sent.
        /// </summary>
        public static string GetScanFilename()
        {
            return Path.Combine(Utils.GetPendingDirectory(), "new_scans.xml");
        }

        /// <summary>
        /// Make a standard timestamped filename for the pending files
        /// </summary>
        public static string MakePendingFilename(int count)
        {
            // The count tells apart files made in the same second, giving names like
            // "<stamp>.3.xml".
            string filename = string.Format("{0}.{1}.xml", 
                DateTime.Now.ToString(FILE_DATETIME_FORMAT), count);

            return Path.Combine(Utils.GetPendingDirectory(), filename);
        }

        /// <summary>
        /// Return the directory to hold all the pending XML files
        /// sent from the TalleZo program and the return string
        /// </summary>
        public static string GetPendingDirectory()
        {
            // This specifies the path where it stores it's pending
            // files before transmission. 
            string PendingDir = Path.Combine(
                Utils.GetDataDirectory(), "Pending");

            // Create the Pending directory if it doesn't exist
            Directory.CreateDirectory(PendingDir);

            return PendingDir;
        }

        /// <summary>
        /// Return the directory to hold all the log files
        /// </summary>
        public static string GetLogDirectory()
        {
            // This specifies the path where it stores the logs
            string LogDir = Path.Combine(Utils.GetDataDirectory(), "Logs");

            // Create the LogDir directory if it doesn't exist
            Directory.CreateDirectory(LogDir);

            return LogDir;
        }

        /// <summary>
        /// UserAppDataPath ends in a version folder, so taking its parent gives every version of
        /// the app the same Pending and Logs folders.
        /// </summary>
        internal static string GetDataDirectory()
        {
            // Parent directory of the per-user application data path
            return Path.GetDirectoryName(Application.UserAppDataPath);
        }

        /// <summary>
        /// Rename a pending file to include the send type so the service knows what to do with it
        /// </summary>
        public static string RenamePendingFile(FormMain MainWindow,
            string PendingFile, SendTypeEnum SendType)
        {
            // If the passed in pending file is missing just return as the pendign file when cleanup up by the user
            if (!System.IO.File.Exists(PendingFile))
            {
                return PendingFile;
            }

            string sOldFile = PendingFile;
            // A previous None tag is stripped first, so a file that is tagged again does not
            // collect one tag after another.
            PendingFile = Regex.Replace(PendingFile, ".None.xml", ".xml",
                RegexOptions.IgnoreCase);
            string Filename = Path.GetFileNameWithoutExtension(PendingFile);

            // The tag goes just before the extension, e.g. "<stamp>.3.xml" becomes
            // "<stamp>.3.RemoveItems.xml"; enum member names therefore become part of the file
            // names.
            PendingFile = PendingFile.Replace(Filename, Filename + "." + SendType);
            System.IO.File.Move(sOldFile, PendingFile);

            // If no send type was chosen then reload the pending items list
            if (SendType == SendTypeEnum.None)
            {
                // A None tag leaves the file pending, so the list is rebuilt to show it under its
                // new name.
                PendingItems.GetPendingItems(MainWindow, MainWindow.listBoxPendingItems);
                MainWindow.EnableDisableControls();
            }

            return PendingFile;
        }

        /// <summary>
        /// Description:    Determine the action to be performed by
        ///                 the tallezo service from the user's permissions
        /// </summary>
        public static SendTypeEnum GetSendType(FormMain Parent,
            PermissionsEnum Permissions, string PendingFile)
        {
            // Make sure this is on the GUI thread
            if (Parent.InvokeRequired)
            {
                SendTypeCallBack d = new SendTypeCallBack(Utils.GetSendType);
                // Invoke blocks until the GUI thread has run the same method, and its boxed result
                // is cast back here.
                return (SendTypeEnum)Parent.Invoke(d, new object[]
                    { Parent, Permissions, PendingFile });
            }
            else if (Permissions.HasFlag(PermissionsEnum.RemoveItems))
            {
                return SendTypeEnum.RemoveItems;
            }
            else
            {
                Parent.LOG("User has no permissions.");
                return SendTypeEnum.None;
            }
        }
        
        public static string FormatXMLForLogging(XmlDocument xmlDoc)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xw = XmlWriter.Create(sb, new
                       XmlWriterSettings() { Indent = true }))
            {
                // Remove the password from the XML for logging
                XmlDocument clone = new XmlDocument();
                // Masking a copy leaves the caller's document, password included, unchanged.
                clone.LoadXml(xmlDoc.OuterXml);

                // Only the first password element in document order is masked.
                XmlNode password = clone.SelectSingleNode("//password");
                if (password != null)
                {
                    password.InnerText = "********";
                }

                clone.WriteTo(xw);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Display a message box using the application name as the title
        /// </summary>
        public static void MessageBoxError(string Message)
        {
            MessageBox.Show(Message, Application.ProductName +
                ": Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Recycle the passed in file using Microsoft built in recycle bin
        /// request
        /// </summary>
        public static void RecycleFile(string Filename)
        {
            FileSystem.DeleteFile(Filename, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
        }

        /// <summary>
        /// Launch the passed in executable
        /// </summary>
        public static bool LaunchProcess(string ProcessToLaunch)
        {
            try
            {
                System.Diagnostics.Process.Start(ProcessToLaunch);
                return true;
            }
            catch(Exception ex)
            {
                Utils.MessageBoxError(string.Format("Error launching process: {0}, Message: {1} ",
                    ProcessToLaunch, ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Set or unset the local application to run on login
        /// </summary>
        public static void SetAutoStartup(FormMain parent, bool autoStart)
        {
            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (autoStart)
                    {
                        regKey.SetValue(Application.ProductName, Application.ExecutablePath);
                    }
                    else
                    {
                        var list = regKey.GetValueNames();
                        // DeleteValue without a second argument throws when the value is missing, so
                        // it is only called once the name is found.
                        if (Array.Exists(list, (name) => { return name == Application.ProductName; }))
                        {
                            regKey.DeleteValue(Application.ProductName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                parent.LOG("Exception trying to configure auto-start: " + ex.ToString());
                MessageBox.Show("Unable to configure auto-start. " + ex.Message);
            }
        }

        /// <summary>
        /// Return whether the application is configured to start on user login
        /// </summary>
        public static bool GetAutoStartup(FormMain parent)
        {
            bool autoStart = false;

            try
            {
                // Only the presence of the value is checked, not whether it points at the current
                // executable; any failure reports false.
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                {
                    var list = regKey.GetValueNames();
                    if (Array.Exists(list, (name) => { return name == Application.ProductName; }))
                    {
                        autoStart = true;
                    }
                }
            }
            catch (Exception ex)
            {
                parent.LOG("Exception trying to read auto-start: " + ex.ToString());
            }

            return autoStart;
        }

        /// <summary>
        /// Get application assembly information
        /// </summary>
        /// <param name="Company">Output variable for the company</param>
        /// <param name="Product">Output variable for the product</param>
        /// <param name="Version">Output variable for the version</param>
        /// <param name="Copyright">Output variable for the copyright</param>
        public static void GetCompanyProductVersion(out string Company, 
            out string Product, out string Version, out string Copyright)
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(
                                          Assembly.GetEntryAssembly().Location);
            Company = versionInfo.CompanyName;
            Product = versionInfo.ProductName;
            Version = versionInfo.ProductVersion;

            // Get current year for Copyright date
            string CurrentYear = DateTime.Now.Year.ToString();

            // Replace old copyright year with new copyright year
            Copyright = Regex.Replace(versionInfo.LegalCopyright, @"(\d{4})?-(\d{4})?",
                                                                 "$1-" + CurrentYear);
        }

        /// <summary>
        /// Position a form within the user desktop boundaries
        /// </summary>
        /// <param name="Window">Window object to position</param>
        public static void NicePositionForm(Form Window, Point Location)
        {
            // Validate for zero values
            if (Location.X == 0 && Location.Y == 0)
            {
                Window.Top = 200;
                Window.Left = 200;
                return;
            }

            //Set new Displaylocation
            Window.Location = Location;


            Rectangle windowBounds = new Rectangle(Window.Left, Window.Top, Window.Width, Window.Height);

            //Check if location intersect with any screens
            foreach (Screen screen in Screen.AllScreens)
            {
                // A window that overlaps any screen's working area even partly is left where it
                // is; only one lying wholly off every screen is moved back to (200,200).
                if (screen.WorkingArea.IntersectsWith(windowBounds))
                {
                    return;
                }
            }

            // Assign a default position
            Window.Top = 200;
            Window.Left = 200;
        }

        /// <summary>
        /// Get's the application logo regardless of which project file size
        /// is embededd
        /// </summary>
        public static Bitmap GetApplicationLogo()
        {
            try
            {
                // A resource name that does not match gives a null stream, which the Bitmap
                // constructor rejects, so that case also ends in the catch.
                return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalleZo.Images.ApplicationLogo.png"));
            }
            catch(Exception ex)
            {
                Utils.MessageBoxError("ERROR: Could not retrieve application logo: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Get the launcher logo bitmap
        /// </summary>
        public static Bitmap GetLauncherLogo()
        {
            try
            {
                return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalleZo.Images.LaunchLogo.png"));
            }
            catch (Exception ex)
            {
                Utils.MessageBoxError("ERROR: Could not retrieve launcher logo: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Get's the application icon regardless of which project file size
        /// is embedded
        /// </summary>
        public static Icon GetApplicationIcon()
        {
            try
            {
                // Load the icon resource so we don't do this everytime
                if (AppIcon != null)
                    return AppIcon;

                AppIcon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalleZo.Images.ApplicationIcon.ico"));
                return AppIcon;
            }
            catch (Exception ex)
            {
                Utils.MessageBoxError("ERROR: Could not retrieve application Icon: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Save login information
        /// </summary>
        public static bool SaveLoginInfo(string Name, string Password, LoginModeEnum LoginMode)
        {
            // Ensure username is set if prompting for username
            if (LoginMode == LoginModeEnum.PromptFillName && string.IsNullOrWhiteSpace(Name))
            {
                Utils.MessageBoxError("You have selected to auto-fill " +
                    "the username but the username is blank...login settings not saved");
                return false;
            }

            // Encrypt the password before it's stored.
            string EncryptedPW = Utils.Protect(Password);

            // Save the login credentials
            Properties.Settings.Default.UserName = Name;
            Properties.Settings.Default.UserPassword = EncryptedPW;
            Properties.Settings.Default.LoginMode = (int)LoginMode;
            Properties.Settings.Default.Save();

            return true;
        }

        /// <summary>
        /// Retrieve the encrpted username and password
        /// </summary>
        public static void RetrieveNameAndPassword(out string UserName, out string Password,
            out LoginModeEnum Mode)
        {
            UserName = Properties.Settings.Default.UserName;
            string EncryptedPW = Properties.Settings.Default.UserPassword;

            try
            {
                Password = Utils.Unprotect(EncryptedPW);
            }
            catch
            {
                Password = string.Empty;
            }

            // The stored int is cast straight back, so it relies on LoginModeEnum keeping its
            // member order.
            Mode = (LoginModeEnum)Properties.Settings.Default.LoginMode;
        }

        /// <summary>
        /// Delete log files older than 14 days
        /// </summary>
        public static void DeleteOldLogFiles(delLogger LOG)
        {
            try
            {
                LOG("Deleting old log files...");
                // Enumerate the log files
                string[] LogFiles = Directory.GetFiles(Utils.GetLogDirectory(), "*.log");

                // Delete files older than 14 days
                foreach (string FileName in LogFiles)
                {
                    FileInfo fi = new FileInfo(FileName);
                    if (fi.CreationTime < DateTime.Now.AddDays(-14))
                    {
                        Utils.RecycleFile(fi.FullName);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string sMsg = "Error deleting old files: " + ex.Message;
                LOG(sMsg);
                Utils.MessageBoxError(sMsg);
            }
        }


        public static void AddFileToZip(string zipFilename, string fileToAdd)
        {
            // The archive is an Open Packaging package, so it is created if missing and gains a
            // content-types entry beside the added files.
            using (Package zip = System.IO.Packaging.Package.Open(zipFilename, FileMode.OpenOrCreate))
            {
                // Only the file name is kept, so files with the same name from different folders
                // end up in one entry.
                string destFilename = ".\\" + Path.GetFileName(fileToAdd);
                Uri uri = PackUriHelper.CreatePartUri(new Uri(destFilename, UriKind.Relative));
                // An entry with the same name is replaced, so adding a file again overwrites its
                // earlier copy.
                if (zip.PartExists(uri))
                {
                    zip.DeletePart(uri);
                }
                PackagePart part = zip.CreatePart(uri, "", CompressionOption.Normal);
                using (FileStream fileStream = new System.IO.FileStream(fileToAdd, FileMode.Open, FileAccess.Read))
                {
                    using (Stream dest = part.GetStream())
                    {
                        CopyStream(fileStream, dest);
                    }
                }
            }
        }

        private static void CopyStream(FileStream inputStream, Stream outputStream)
        {
            // The buffer is at most 4 KB and no bigger than the file; for an empty file it has
            // length zero, the first Read returns 0 and nothing is copied.
            long BufferSize = inputStream.Length < BUFFER_SIZE ? inputStream.Length : BUFFER_SIZE;
            byte[] buffer = new byte[BufferSize];
            int bytesRead = 0;
            long bytesWritten = 0;
            while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outputStream.Write(buffer, 0, bytesRead);
                bytesWritten += BufferSize;
            }
        }

        /// <summary>
        /// Encrypts a given password for the current user and returns the encrypted data
        /// as a base64 string.
        /// </summary>
        /// <param name="stringToEncrypt">An unencrypted string that needs
        /// to be secured.</param>
        /// <returns>A base64 encoded string that represents the encrypted
        /// binary data.</returns>
        public static string Protect(string stringToEncrypt)
        {
            // DPAPI with CurrentUser scope ties the data to this Windows user; no extra entropy is
            // used, so Unprotect must also pass null.
            return Convert.ToBase64String(ProtectedData.Protect(
                Encoding.UTF8.GetBytes(stringToEncrypt), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Decrypts a given string.
        /// </summary>
        /// <param name="encryptedString">A base64 encoded string that was created
        /// through the <see cref="Protect(string)">Protect(string)</see> method.</param>
        /// <returns>The decrypted string.</returns>
        public static string Unprotect(string encryptedString)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(
                Convert.FromBase64String(encryptedString), null,
                DataProtectionScope.CurrentUser));
        }

    }

    public enum ScannerStatus
    {
        OK = 0,
        LowBattery = 1
    }

    public enum ScannerDockState
    {
        Undocked = 0,
        Docked = 1
    }

    /// <summary>
    /// Flag the possible send types
    /// </summary>
    public enum SendTypeEnum
    {
        /// <summary>
        /// Member names appear in pending file names, and LastSelectedSendType stores these values
        /// as ints, so renaming or reordering members changes what existing files and settings
        /// mean.
        /// </summary>
        None,
        PlaceOrder,
        RemoveItems,
        AddItems,
        SetQuantity,
        ReceiveItems
    }

    /// <summary>
    /// Flags which configure the available actions for this user.
    /// </summary>
    [Flags]
    public enum PermissionsEnum
    {
        None = 0x0,
        PlaceOrder = 0x1,
        RemoveItems = 0x4,
        AddItemsSetQuantity = 0x8,
        ReceiveItems = 0x20
    }

    /// <summary>
    /// Flags for Login behavior
    /// </summary>
    public enum LoginModeEnum
    {
        /// <summary>
        /// LoginMode is stored as an int whose default of 2 means PromptFillNone, so the order of
        /// these members must not change.
        /// </summary>
        AutoLogin,
        PromptFillName,
        PromptFillNone
    }

    internal delegate void delLogger(string Msg);
}
