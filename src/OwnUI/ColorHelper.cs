using System;
using System.Drawing;

namespace tGBandObj.OwnUI
{
	/// <summary>
	/// Colour mixing for the Aqua gradients of DrawMACStyleHelper. Opacity is in percent.
	/// </summary>
	public sealed class ColorHelper
	{
		private ColorHelper()
		{
		}
		
		public static Color CreateColorFromRGB(int red, int green, int blue)
		{
			return Color.FromArgb(red, green, blue);
		}
		
		/// <summary>
		/// Lays blendColor over baseColor at opacity percent.
		/// </summary>
		public static Color OpacityMix(Color blendColor, Color baseColor, int opacity)
		{
			return Mix(baseColor, blendColor, opacity, (a, b) => b);
		}
		
		/// <summary>
		/// Soft light of blendColor over baseColor: a blend of 128 leaves the base as it is.
		/// </summary>
		public static Color SoftLightMix(Color baseColor, Color blendColor, int opacity)
		{
			return Mix(baseColor, blendColor, opacity, (a, b) => b < 0.5
				? 2 * a * b + a * a * (1 - 2 * b)
				: 2 * a * (1 - b) + Math.Sqrt(a) * (2 * b - 1));
		}
		
		/// <summary>
		/// Overlay of blendColor over baseColor: multiplies where the base is dark, screens where it is light.
		/// </summary>
		public static Color OverlayMix(Color baseColor, Color blendColor, int opacity)
		{
			return Mix(baseColor, blendColor, opacity, (a, b) => a < 0.5
				? 2 * a * b
				: 1 - 2 * (1 - a) * (1 - b));
		}
		
		// Applies the blend mode to each channel (0..1) and mixes the result into the base at opacity percent.
		private static Color Mix(Color baseColor, Color blendColor, int opacity, Func<double, double, double> mode)
		{
			Func<int, int, int> channel = (a, b) =>
			{
				double mixed = mode(a / 255.0, b / 255.0) * 255.0;
				return (int)Math.Round(a + (mixed - a) * opacity / 100.0);
			};
			return Color.FromArgb(channel(baseColor.R, blendColor.R), channel(baseColor.G, blendColor.G), channel(baseColor.B, blendColor.B));
		}
	}
}
