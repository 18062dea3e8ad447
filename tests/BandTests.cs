/*
 * Drives the band through its arrow buttons. A test publishes a snapshot list under
 * Sr2FileMapping, builds the band the way the host example does, clicks an arrow, and checks two
 * things: the paths typed into an Edit and the titles of the message boxes raised by the pipe
 * calls. Without a mapping the band has no snapshots, and neither arrow does anything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using tGBandObj.Mapping;
using Xunit;

namespace tGBandObj.Tests
{
    public class BandTests
    {
        // The band as the host example creates it, shown in a form so that its arrows can be clicked.
        static Form Show(out SnapshotBand band)
        {
            // The band reads the snapshot list in its constructor, so any mapping must exist
            // before this call.
            band = Example.Program.CreateBand();
            var form = new Form();
            form.Controls.Add(band);
            form.Show();
            return form;
        }

        static (string[] Typed, List<string> PipeCalls) Click(Button arrow)
        {
            List<string> pipeCalls = null;
            // PipeCalls.During runs inside MessagesDuring, so a single click yields both its
            // recorded messages and its pipe failures.
            var sent = StandIns.MessagesDuring(() => pipeCalls = PipeCalls.During(arrow.PerformClick));
            return (StandIns.TypedPaths(sent), pipeCalls);
        }

        [Fact]
        public void LeftMountsTheNewestAndRightFromTheNewestReturnsToThePresent()
        {
            const string list = "2026-01-01\t/backup1\tpc1\r\n2026-02-01\t/backup2\tpc1\r\n2026-03-01\t/backup3\tpc1\0";
            var mapping = StandIns.CreateFileMapping(new IntPtr(-1), IntPtr.Zero, 0x04, 0, 4096, "Sr2FileMapping");
            var view = FileMappingNative.MapViewOfFile(mapping, FileMapAccess.FileMapAllAccess, 0, 0, 0);
            Marshal.Copy(list.ToCharArray(), 0, view, list.Length);
            SnapshotBand band;
            using (Show(out band))
            {
                // The band has already copied the list, so the mapping can be released before any
                // click.
                FileMappingNative.UnmapViewOfFile(view);
                FileMappingNative.CloseHandle(mapping);
                var left = Click(band.LeftArrow);
                // From the present, left mounts the last entry, index 2. With nothing mounted
                // before, the target is typed first and then the pipe's empty reply.
                Assert.Equal(new[] { "/backup3", "" }, left.Typed);
                Assert.Equal(new[] { "err005" }, left.PipeCalls);

                // Index 2 is the newest entry, so right types its backupTarget and makes one
                // UnMount pipe call.
                var right = Click(band.RightArrow);
                Assert.Equal(new[] { "/backup3" }, right.Typed);
                Assert.Equal(new[] { "err005" }, right.PipeCalls);
            }
        }

        [Fact]
        public void WithNoMappingTheArrowsDoNothing()
        {
            SnapshotBand band;
            using (Show(out band))
            {
                foreach (var arrow in new[] { band.LeftArrow, band.RightArrow })
                {
                    var click = Click(arrow);
                    Assert.Empty(click.Typed);
                    Assert.Empty(click.PipeCalls);
                }
            }
        }
    }
}
