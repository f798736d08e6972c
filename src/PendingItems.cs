using System;
using System.IO;
using System.Windows.Forms;

namespace TalleZo
{
    /// <summary>
    /// Lists the pending files that still wait for the user to pick an action.
    /// </summary>
    static class PendingItems
    {
        /// <summary>
        /// Refill the list with the names of the untagged and None-tagged .xml files in the Pending
        /// folder, oldest first. A file tagged with any other send type has been handed on.
        /// </summary>
        public static void GetPendingItems(FormMain MainWindow, ListBox List)
        {
            string[] Files = Directory.GetFiles(Utils.GetPendingDirectory(), "*.xml");
            // The names start with FILE_DATETIME_FORMAT stamps, so name order is time order.
            Array.Sort(Files, StringComparer.Ordinal);

            List.BeginUpdate();
            List.Items.Clear();
            foreach (string FileName in Files)
            {
                // "<stamp>.3.RemoveItems.xml" carries the tag "RemoveItems"
                string Tag = Path.GetExtension(Path.GetFileNameWithoutExtension(FileName)).TrimStart('.');
                if (Tag != SendTypeEnum.None.ToString() && Enum.IsDefined(typeof(SendTypeEnum), Tag))
                {
                    continue;
                }
                List.Items.Add(Path.GetFileName(FileName));
            }
            List.EndUpdate();

            MainWindow.LOG("Pending items found: " + List.Items.Count);
        }
    }
}
