using System;
using System.Runtime.InteropServices;

namespace tGBandObj.Win32
{
    /// <summary>
    /// user32.dll imports that MountSS and SetExplrDir use to drive the file browser's address bar.
    /// </summary>
    public class User32
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, string lParam);
    }
}
