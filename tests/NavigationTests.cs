/*
 * Checks that SetExplrDir.SetDir and MountSS.SetDir send the same messages, with each theory
 * running once per route. The expected sequence is three fixed messages to the toolbar, then the
 * path and one more message to the Edit found under msctls_progress32, ComboBoxEx32 and ComboBox.
 * A broken chain or a zero progress handle leaves only the toolbar messages, and a zero toolbar
 * handle leaves nothing at all.
 */
using System;
using Xunit;

namespace tGBandObj.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// The three lines logged for the toolbar, which come first whenever the toolbar handle is
        /// not zero.
        /// </summary>
        static readonly string[] ClickToolbar = { "ToolbarWindow32 0x0007 0 \"\"", "ToolbarWindow32 0x0201 1 \"\"", "ToolbarWindow32 0x0100 13 \"\"" };

        // SetExplrDir.SetDir and MountSS.SetDir are one job under two names.
        static void SetDir(bool viaMountSS, IntPtr progress, IntPtr toolbar, string path)
        {
            // MountSS is built with null for every string, since only its two window handles
            // matter to SetDir.
            if (viaMountSS)
                new MountSS(progress, toolbar, null, null, null, null, null).SetDir(path);
            else
                new SetExplrDir(progress, toolbar, path).SetDir();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TypesThePathIntoTheFirstEditWhateverTheCaseOfTheClassNames(bool viaMountSS)
        {
            var progress = StandIns.Window("msctls_progress32", IntPtr.Zero);
            var toolbar = StandIns.Window("ToolbarWindow32", progress);
            // A Static sibling comes before ComboBoxEx32, and the class names differ in case, so
            // the search has to skip other classes and match names without regard to case.
            StandIns.Window("Static", progress);
            var comboEx = StandIns.Window("COMBOBOXEX32", progress);
            var combo = StandIns.Window("combobox", comboEx);
            var edit = StandIns.Window("EDIT", combo);
            // Only the first Edit under the ComboBox receives the path; this second one keeps its
            // empty text.
            var secondEdit = StandIns.Window("Edit", combo);

            var sent = StandIns.MessagesDuring(() => SetDir(viaMountSS, progress, toolbar, "/backup/2026-03-01"));

            // The log names each window by the class name it was created with, so the Edit lines
            // read EDIT.
            Assert.Equal(new[] { ClickToolbar[0], ClickToolbar[1], ClickToolbar[2],
                "EDIT 0x000C 18 \"/backup/2026-03-01\"", "EDIT 0x0100 13 \"\"" }, sent);
            Assert.Equal("/backup/2026-03-01", StandIns.Text(edit));
            Assert.Equal("", StandIns.Text(secondEdit));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MissingLevelOrZeroHandleSendsNothingToTheEdit(bool viaMountSS)
        {
            var progress = StandIns.Window("msctls_progress32", IntPtr.Zero);
            var toolbar = StandIns.Window("ToolbarWindow32", progress);
            var comboEx = StandIns.Window("ComboBoxEx32", progress);
            // Without the ComboBox level the chain breaks, so the Edit here is never reached.
            StandIns.Window("Edit", comboEx); // no ComboBox between them

            Assert.Equal(ClickToolbar, StandIns.MessagesDuring(() => SetDir(viaMountSS, progress, toolbar, "/backup")));
            Assert.Equal(ClickToolbar, StandIns.MessagesDuring(() => SetDir(viaMountSS, IntPtr.Zero, toolbar, "/backup")));
            // With a zero toolbar not even the toolbar messages are sent.
            Assert.Empty(StandIns.MessagesDuring(() => SetDir(viaMountSS, progress, IntPtr.Zero, "/backup")));
        }
    }
}
