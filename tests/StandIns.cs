using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

// The stand-ins keep one window table and one message record for the whole run.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tGBandObj.Tests
{
    /// <summary>
    /// The stand-ins' calls that only the host and the service make, and readers of what user32 recorded.
    /// </summary>
    static class StandIns
    {
        [DllImport("user32.dll")]
        static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style, int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);
        [DllImport("user32.dll")]
        static extern IntPtr GetMessageLog();
        [DllImport("user32.dll")]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr CreateFileMapping(IntPtr file, IntPtr attributes, uint protect, uint sizeHigh, uint sizeLow, string name);

        public static IntPtr Window(string className, IntPtr parent) =>
            CreateWindowEx(0, className, "", 0, 0, 0, 0, 0, parent, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

        public static string Messages => Marshal.PtrToStringAnsi(GetMessageLog());

        public static string Text(IntPtr window)
        {
            var text = new StringBuilder(1024);
            GetWindowText(window, text, text.Capacity);
            return text.ToString();
        }

        /// <summary>
        /// The lines that the user32 stand-in records while the action runs.
        /// </summary>
        public static string[] MessagesDuring(Action action)
        {
            int mark = Messages.Length;
            action();
            return Messages.Substring(mark).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The paths that the messages typed into an Edit, in order.
        /// </summary>
        public static string[] TypedPaths(string[] messages) =>
            messages.Where(line => line.StartsWith("Edit 0x000C")).Select(line => line.Split('"')[1]).ToArray();
    }
}
