/*
 * Round-trips text through a named file mapping using the FileMappingNative calls the band uses.
 * It also checks that opening an unknown name returns a zero handle with last error 2.
 */
using System;
using System.Runtime.InteropServices;
using tGBandObj.Mapping;
using Xunit;

namespace tGBandObj.Tests
{
    public class SharedMemoryTests
    {
        const uint PAGE_READWRITE = 0x04;

        [Fact]
        public void ReadsWhatTheServicePublished()
        {
            const string text = "2026-03-01\t/backup\tpc1\0";
            // Using its own name keeps this text out of Sr2FileMapping, which the band tests read.
            var created = StandIns.CreateFileMapping(new IntPtr(-1), IntPtr.Zero, PAGE_READWRITE, 0, 4096, "tGBandObjTestMapping");
            var written = FileMappingNative.MapViewOfFile(created, FileMapAccess.FileMapAllAccess, 0, 0, 0);
            // The copied NUL ends the string that PtrToStringUni returns, which is why the
            // expected text lacks it.
            Marshal.Copy(text.ToCharArray(), 0, written, text.Length);

            var handle = FileMappingNative.OpenFileMapping(FileMapAccess.FileMapRead, false, "tGBandObjTestMapping");
            var view = FileMappingNative.MapViewOfFile(handle, FileMapAccess.FileMapRead, 0, 0, 0);
            Assert.Equal("2026-03-01\t/backup\tpc1", Marshal.PtrToStringUni(view));
            Assert.True(FileMappingNative.UnmapViewOfFile(view));
            Assert.True(FileMappingNative.CloseHandle(handle));

            // The writer's view and handle are released after the reader's, and each call is
            // checked for success.
            Assert.True(FileMappingNative.UnmapViewOfFile(written));
            Assert.True(FileMappingNative.CloseHandle(created));
        }

        [Fact]
        public void OpeningANameThatDoesNotExistGivesZeroAndError2()
        {
            Assert.Equal(IntPtr.Zero, FileMappingNative.OpenFileMapping(FileMapAccess.FileMapRead, false, "tGBandObjNoSuchMapping"));
            Assert.Equal(2, Marshal.GetLastWin32Error());
        }
    }
}
