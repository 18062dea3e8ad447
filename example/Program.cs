// The host example: it plays the file browser's part and no more. It builds the address-band windows
// in the user32 stand-in, creates the band with their handles and shows it docked in a form.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using tGBandObj;

namespace Example
{
    public static class Program
    {
        [DllImport("user32.dll")]
        static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style, int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        static IntPtr Window(string className, IntPtr parent) =>
            CreateWindowEx(0, className, "", 0, 0, 0, 0, 0, parent, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

        // msctls_progress32 holds the breadcrumb ToolbarWindow32 and ComboBoxEx32 -> ComboBox -> Edit.
        public static SnapshotBand CreateBand()
        {
            IntPtr progress = Window("msctls_progress32", IntPtr.Zero);
            IntPtr toolbar = Window("ToolbarWindow32", progress);
            Window("Edit", Window("ComboBox", Window("ComboBoxEx32", progress)));
            return new SnapshotBand(progress, toolbar) { Dock = DockStyle.Fill };
        }

        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "tGBandObj example", Width = 400, Height = 80 };
            form.Controls.Add(CreateBand());
            Application.Run(form);
        }
    }
}
