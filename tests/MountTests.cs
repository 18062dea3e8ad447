using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace tGBandObj.Tests
{
    /// <summary>
    /// Mono has no message-mode pipes, so each MountSS pipe call ends in its own message box and returns "".
    /// </summary>
    static class PipeCalls
    {
        // A byte-mode server lets MountSS connect at once; it then fails at message mode (err005)
        // instead of waiting 10 s for Connect (err004).
        static readonly NamedPipeServerStream server = new NamedPipeServerStream("Sr2NamedPipe", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);

        /// <summary>
        /// Runs the action, closes each message box that it shows and returns their titles.
        /// </summary>
        public static List<string> During(Action action)
        {
            GC.KeepAlive(server);
            var titles = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                    {
                        titles.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return titles;
        }
    }

    public class MountTests
    {
        static readonly IntPtr progress = StandIns.Window("msctls_progress32", IntPtr.Zero);
        static readonly IntPtr toolbar = StandIns.Window("ToolbarWindow32", progress);
        static readonly IntPtr edit = StandIns.Window("Edit", StandIns.Window("ComboBox", StandIns.Window("ComboBoxEx32", progress)));

        [Fact]
        public void MountWithNothingMountedShowsTheTargetThenTheReply()
        {
            var mount = new MountSS(progress, toolbar, null, null, "pc1", "2026-03-01", "/backup");
            List<string> pipeCalls = null;
            var sent = StandIns.MessagesDuring(() => pipeCalls = PipeCalls.During(mount.Mount));

            Assert.Equal(new[] { "err005" }, pipeCalls);
            Assert.Equal(new[] { "/backup", "" }, StandIns.TypedPaths(sent));
            Assert.Equal("", MountSS.NewDir);
            Assert.Equal("", StandIns.Text(edit));
        }

        [Fact]
        public void MountWithASnapshotMountedUnmountsItFirst()
        {
            var mount = new MountSS(progress, toolbar, "2026-02-01", "/backup", "pc1", "2026-03-01", "/backup");
            Assert.Equal(new[] { "err005", "err005" }, PipeCalls.During(mount.Mount));
        }

        [Fact]
        public void UnMountMakesOnePipeCallAndSendsNothing()
        {
            var unmount = new MountSS("2026-03-01", "/backup", "pc1");
            List<string> pipeCalls = null;
            Assert.Empty(StandIns.MessagesDuring(() => pipeCalls = PipeCalls.During(unmount.UnMount)));
            Assert.Equal(new[] { "err005" }, pipeCalls);
        }
    }
}
