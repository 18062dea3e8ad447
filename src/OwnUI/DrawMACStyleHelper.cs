/*
 * Paints glossy capsule, pentagon or circle shapes filled with multi-stop linear gradients.
 * DrawAquaPill lays a five-stop gradient over the full rectangle, then a lighter four-stop
 * gradient over a rectangle inset by 3 pixels. DrawAquaPillSingleLayer draws one gradient that
 * lightens from the given color. Both pass their brush to FillPill, which picks the shape from the
 * rectangle's aspect ratio. The static isBar is set just before each FillPill call and controls
 * the pentagon outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace tGBandObj.OwnUI
{
	public sealed class DrawMACStyleHelper
	{
		private DrawMACStyleHelper()
		{
		}
		/// <summary>
		/// 0 makes FillPill outline pentagons in DimGray, and any other value leaves them plain;
		/// direct callers of FillPill get whatever value the last draw left.
		/// </summary>
		static int isBar;		
		
		public static void DrawAquaPill(Graphics g, RectangleF drawRectF, Color drawColor, Orientation orientation)
		{
			Color a;
			Color b;
			Color c;
			Color d;
			Color e;

			ColorBlend blend = new ColorBlend();
			// The stops a through e run from a mix with black to a mix with white, with lighter
			// greys as the soft-light partner at each step, placed at 0, 0.25, 0.5, 0.75 and 1.
			a = ColorHelper.OpacityMix(Color.White, ColorHelper.SoftLightMix(drawColor, Color.Black, 100), 40);
			b = ColorHelper.OpacityMix(Color.White, ColorHelper.SoftLightMix(drawColor, ColorHelper.CreateColorFromRGB(64, 64, 64), 100), 20);
			c = ColorHelper.SoftLightMix(drawColor, ColorHelper.CreateColorFromRGB(128, 128, 128), 100);
			d = ColorHelper.SoftLightMix(drawColor, ColorHelper.CreateColorFromRGB(192, 192, 192), 100);
			e = ColorHelper.OverlayMix(ColorHelper.SoftLightMix(drawColor, Color.White, 100), Color.White, 75);
			blend.Colors = new Color[]{
					a,
					b,
					c,
					d,
					e
				};
			
			blend.Positions = new float[]{
					0, 0.25f, 0.5f, 0.75f, 1
				};

			LinearGradientBrush b1 = null;

			if (orientation == Orientation.Horizontal)
			{
				// Horizontal pills shade top to bottom and vertical ones left to right, with the
				// gradient line running one pixel beyond both edges.
				b1 = new LinearGradientBrush(new Point((int)drawRectF.Left, (int)drawRectF.Top - 1), new Point((int)drawRectF.Left, (int)drawRectF.Top + (int)drawRectF.Height + 1), a, e);
			}
			else
			{
				b1 = new LinearGradientBrush(new Point((int)drawRectF.Left - 1, (int)drawRectF.Top), new Point((int)drawRectF.Left + (int)drawRectF.Width + 1, (int)drawRectF.Top), a, e);
			}
							
			b1.InterpolationColors = blend;
			// Only this outer layer gets the outline in the pentagon case.
			isBar = 0;
			FillPill(b1, drawRectF, g);
			// Mended: each gradient brush is disposed after its fill; they used to leak GDI+ handles on every repaint.
			b1.Dispose();
			
			// The inner gloss reuses the three lighter stops, each shifted down one slot, behind a
			// pure white start.
			a = Color.White;
			b = c;
			c = d;
			d = e;
			
			blend.Colors = new Color[]{
				a,
				b,
				c,
				d
				};
			
			blend.Positions = new float[]{
				0, 0.5f, 0.75f, 1
				};
			
			if (orientation == Orientation.Horizontal)
			{
				b1 = new LinearGradientBrush(new Point((int)drawRectF.Left + 1, (int)drawRectF.Top), new Point((int)drawRectF.Left + 1, (int)drawRectF.Top + (int)drawRectF.Height - 1), a, e);
			}
			else
			{
				b1 = new LinearGradientBrush(new Point((int)drawRectF.Left, (int)drawRectF.Top + 1), new Point((int)drawRectF.Left + (int)drawRectF.Width - 1, (int)drawRectF.Top + 1), a, e);
			}

			b1.InterpolationColors = blend;
			isBar = 1;
			// Inset by 3 on every side, so a 100x20 rectangle becomes 94x14 at offset (3,3).
			FillPill(b1, RectangleF.Inflate(drawRectF, -3, -3), g);
			b1.Dispose();
		}
		
		
		
		public static void DrawAquaPillSingleLayer(Graphics g, RectangleF drawRectF, Color drawColor, Orientation orientation)
		{
			Color a;
			Color b;
			Color c;
			Color d;

			ColorBlend blend = new ColorBlend();
			// Each stop is ControlPaint.Light of the one before, giving four steps that grow
			// lighter from drawColor.
			a = drawColor;
			b = ControlPaint.Light(a);
			c = ControlPaint.Light(b);
			d = ControlPaint.Light(c);
			blend.Colors = new Color[]{
				a,
					b,
					c,
					d
				};
			blend.Positions = new float[]{0, 0.25f, 0.65f, 1};

			LinearGradientBrush b1;
			
			if (orientation == Orientation.Horizontal)
			{
				b1 = new LinearGradientBrush(new Point((int)drawRectF.Left, (int)drawRectF.Top), new Point((int)drawRectF.Left, (int)drawRectF.Top + (int)drawRectF.Height), a, d);
			}
			else
			{
				b1 = new LinearGradientBrush(new Point((int)drawRectF.Left, (int)drawRectF.Top), new Point((int)drawRectF.Left + (int)drawRectF.Width, (int)drawRectF.Top), a, d);
			}
			

			b1.InterpolationColors = blend;
			isBar = 1;
			FillPill(b1, drawRectF, g);
			b1.Dispose();
		}
		
		
		public static void FillPill(Brush b, RectangleF rect, Graphics g)
		{
			// A rectangle wider than tall becomes a capsule. For 100x20 at the origin, circles
			// cover x 0 to 20 and 80 to 100, and the 80-wide middle rectangle from x 10 to 90
			// joins them.
			if (rect.Width > rect.Height)
			{
				g.SmoothingMode = SmoothingMode.HighQuality;
				g.FillEllipse(b, new RectangleF(rect.Left, rect.Top, rect.Height, rect.Height));
				g.FillEllipse(b, new RectangleF(rect.Left + rect.Width - rect.Height, rect.Top, rect.Height, rect.Height));
				
				float middleWidth = rect.Width - rect.Height;
				float middleLeft = rect.Left + rect.Height / 2;
				
				g.FillRectangle(b, new RectangleF(middleLeft, rect.Top, middleWidth, rect.Height));
				
				// Resets smoothing to Default, not to the value g had on entry.
				g.SmoothingMode = SmoothingMode.Default;
			}
			else if (rect.Width < rect.Height)
			{
				GraphicsPath gp = new GraphicsPath();
				// A rectangle taller than wide becomes a downward-pointing pentagon. For 20x60 at
				// the origin the points are (0,0), (20,0), (20,40), (10,60) and (0,40), so the
				// sides end at two thirds of the height.
				PointF[] points = new PointF[] {
					new PointF(rect.Left, rect.Top), 
					new PointF(rect.Left + rect.Width, rect.Top),
					new PointF(rect.Left + rect.Width, rect.Top + (rect.Height * 4/6)), 
					new PointF((rect.Left + rect.Right)/2 , rect.Top + rect.Height),
					new PointF(rect.Left, rect.Top + (rect.Height * 4 / 6))
				};
				
				gp.AddPolygon(points);
				g.FillPath(b, gp);

				if (isBar == 0)
					g.DrawPath(Pens.DimGray, gp);
				// Mended: the path is disposed too, as the brushes above.
				gp.Dispose();
			}
			else if (rect.Width == rect.Height)
			{
				g.SmoothingMode = SmoothingMode.HighQuality;
				g.FillEllipse(b, rect);
				g.SmoothingMode = SmoothingMode.Default;
			}
			
		}
	}
}
