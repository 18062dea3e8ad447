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
            band = Example.Program.CreateBand();
            var form = new Form();
            form.Controls.Add(band);
            form.Show();
            return form;
        }

        static string[] Click(Button arrow, out List<string> pipeCalls)
        {
            List<string> calls = null;
            var sent = StandIns.MessagesDuring(() => calls = PipeCalls.During(arrow.PerformClick));
            pipeCalls = calls;
            return StandIns.TypedPaths(sent);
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
                FileMappingNative.UnmapViewOfFile(view);
                FileMappingNative.CloseHandle(mapping);
                List<string> pipeCalls;

                Assert.Equal(new[] { "/backup3", "" }, Click(band.LeftArrow, out pipeCalls));
                Assert.Equal(new[] { "err005" }, pipeCalls);

                Assert.Equal(new[] { "/backup3" }, Click(band.RightArrow, out pipeCalls));
                Assert.Equal(new[] { "err005" }, pipeCalls);
            }
        }

        [Fact]
        public void WithNoMappingTheArrowsDoNothing()
        {
            SnapshotBand band;
            using (Show(out band))
            {
                List<string> pipeCalls;
                Assert.Empty(Click(band.LeftArrow, out pipeCalls));
                Assert.Empty(pipeCalls);
                Assert.Empty(Click(band.RightArrow, out pipeCalls));
                Assert.Empty(pipeCalls);
            }
        }
    }
}
