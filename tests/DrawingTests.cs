/*
 * Checks the shapes painted by DrawAquaPill and DrawAquaPillSingleLayer by drawing into a bitmap
 * the size of the rectangle and testing the alpha of single pixels. Wide and square horizontal
 * rectangles give rounded ends, and a tall vertical one gives a pointer with a square top and a
 * narrowed bottom. Only the two-layer pill leaves DimGray on its edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using tGBandObj.OwnUI;
using Xunit;

namespace tGBandObj.Tests
{
    public class DrawingTests
    {
        static readonly Color Blue = Color.SteelBlue;

        static Bitmap Draw(int width, int height, Action<Graphics, RectangleF> draw)
        {
            // A new Bitmap starts fully transparent, so alpha 0 marks a pixel the drawing never
            // reached and alpha 255 a pixel it covered completely.
            var bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap))
                draw(g, new RectangleF(0, 0, width, height));
            return bitmap;
        }

        static bool Untouched(Bitmap b, int x, int y) => b.GetPixel(x, y).A == 0;
        static bool Filled(Bitmap b, int x, int y) => b.GetPixel(x, y).A == 255;

        [Fact]
        public void WideGivesPillAndSquareGivesCircle()
        {
            foreach (var size in new[] { new Size(60, 20), new Size(20, 20) })
            {
                var pill = Draw(size.Width, size.Height, (g, r) => DrawMACStyleHelper.DrawAquaPill(g, r, Blue, Orientation.Horizontal));
                var single = Draw(size.Width, size.Height, (g, r) => DrawMACStyleHelper.DrawAquaPillSingleLayer(g, r, Blue, Orientation.Horizontal));
                foreach (var b in new[] { pill, single })
                {
                    // All four corners stay empty for both the 60 by 20 pill and the 20 by 20
                    // circle, while the centre and the pixel one row below the top middle are
                    // painted.
                    Assert.True(Untouched(b, 0, 0) && Untouched(b, size.Width - 1, 0) && Untouched(b, 0, size.Height - 1) && Untouched(b, size.Width - 1, size.Height - 1));
                    Assert.True(Filled(b, size.Width / 2, size.Height / 2) && Filled(b, size.Width / 2, 1));
                }
            }
        }

        [Fact]
        public void TallGivesPointerDownOutlinedOnlyByTheOuterLayer()
        {
            var pill = Draw(20, 60, (g, r) => DrawMACStyleHelper.DrawAquaPill(g, r, Blue, Orientation.Vertical));
            var single = Draw(20, 60, (g, r) => DrawMACStyleHelper.DrawAquaPillSingleLayer(g, r, Blue, Orientation.Vertical));
            foreach (var b in new[] { pill, single })
            {
                // The bottom corners stay empty and (10, 55) is painted, while both top corners
                // are painted, so the shape narrows only towards the bottom.
                Assert.True(Untouched(b, 0, 59) && Untouched(b, 19, 59));
                Assert.True(Filled(b, 10, 55) && Filled(b, 0, 0) && Filled(b, 19, 0));
            }
            // Pixel (0, 20) lies on the left edge, away from the narrowed bottom.
            Assert.Equal(Color.DimGray.ToArgb(), pill.GetPixel(0, 20).ToArgb());
            Assert.NotEqual(Color.DimGray.ToArgb(), single.GetPixel(0, 20).ToArgb());
        }

        [Fact]
        public void RimRunsFromDarkAtTheFirstStopToLightAtTheLast()
        {
            var pill = Draw(60, 20, (g, r) => DrawMACStyleHelper.DrawAquaPill(g, r, Blue, Orientation.Horizontal));
            // On a horizontal pill, the pixel one row below the top must be darker than the pixel
            // one row above the bottom.
            Assert.True(pill.GetPixel(30, 1).GetBrightness() < pill.GetPixel(30, 18).GetBrightness());
        }
    }
}
