// Stand-in for the local backup service that tGBandObj talks to; it is not the real service.
// It takes a folder whose subfolders are the snapshots (the name is the id, oldest first by name),
// publishes the list in the file mapping Sr2FileMapping, and answers MOUNT and UNMOUNT on the
// message-mode pipe Sr2NamedPipe. Where message-mode pipes don't exist (Mono on Linux) it says so and
// keeps the list published until it is stopped (Ctrl+C).
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace BackupService
{
    static class Program
    {
        const uint PAGE_READWRITE = 0x04;
        const uint FILE_MAP_WRITE = 0x02;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFileMapping(IntPtr file, IntPtr attributes, uint protect, uint sizeHigh, uint sizeLow, string name);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr MapViewOfFile(IntPtr mapping, uint access, uint offsetHigh, uint offsetLow, UIntPtr bytes);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        static int Main(string[] args)
        {
            if (args.Length != 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: BackupService.exe FOLDER   (each subfolder of FOLDER is one snapshot)");
                return 1;
            }
            string backupTarget = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
            var ids = Directory.GetDirectories(backupTarget).Select(Path.GetFileName).OrderBy(id => id, StringComparer.Ordinal);
            string list = string.Join("\r\n", ids.Select(id => id + "\t" + backupTarget + "\t" + Environment.MachineName));
            byte[] bytes = Encoding.Unicode.GetBytes(list + "\0");

            IntPtr mapping = CreateFileMapping(new IntPtr(-1), IntPtr.Zero, PAGE_READWRITE, 0, (uint)bytes.Length, "Sr2FileMapping");
            IntPtr view = mapping == IntPtr.Zero ? IntPtr.Zero : MapViewOfFile(mapping, FILE_MAP_WRITE, 0, 0, UIntPtr.Zero);
            if (view == IntPtr.Zero)
            {
                Console.Error.WriteLine("Sr2FileMapping: error " + Marshal.GetLastWin32Error());
                return 1;
            }
            Marshal.Copy(bytes, 0, view, bytes.Length);
            Console.WriteLine("Published in Sr2FileMapping:\n" + list);
            // The list goes with the service, as the mapping does on Windows when its process ends.
            Console.CancelKeyPress += (sender, e) => CloseHandle(mapping);

            try
            {
                while (true)
                    Serve();
            }
            catch (PlatformNotSupportedException ex)
            {
                Console.WriteLine("Sr2NamedPipe is not served: " + ex.Message);
                Console.WriteLine("The list stays published until this is stopped (Ctrl+C).");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        // Reads one command (UTF-16 up to the NUL) and answers it, the reply ending in a NUL.
        static void Serve()
        {
            using (var pipe = new NamedPipeServerStream("Sr2NamedPipe", PipeDirection.InOut, 1, PipeTransmissionMode.Message))
            {
                pipe.WaitForConnection();
                var message = new MemoryStream();
                var buffer = new byte[8192];
                do
                    message.Write(buffer, 0, pipe.Read(buffer, 0, buffer.Length));
                while (!pipe.IsMessageComplete);
                string command = Encoding.Unicode.GetString(message.ToArray()).Split('\0')[0];
                string reply = Reply(command);
                Console.WriteLine(command + " -> \"" + reply + "\"");
                byte[] answer = Encoding.Unicode.GetBytes(reply + "\0");
                pipe.Write(answer, 0, answer.Length);
                pipe.WaitForPipeDrain();
            }
        }

        // MOUNT gives the snapshot's folder (backupTarget joined with id), or "" when there is no such
        // folder; UNMOUNT gives "".
        static string Reply(string command)
        {
            Match m = Regex.Match(command, "^(MOUNT|UNMOUNT) -id:(.*) -backupTarget:(.*) -machine:(.*)$");
            if (!m.Success || m.Groups[1].Value != "MOUNT")
                return "";
            string folder = Path.Combine(m.Groups[3].Value, m.Groups[2].Value);
            return Directory.Exists(folder) ? folder : "";
        }
    }
}
