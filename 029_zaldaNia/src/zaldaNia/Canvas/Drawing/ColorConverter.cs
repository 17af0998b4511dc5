/*
 * Converts between WPF colors and hue, saturation, brightness and alpha values on a 0..1 scale,
 * and blends two colors. FromHsba splits the hue circle into six sectors and builds each channel
 * from the brightness and three derived levels. ToHsba goes the other way and clamps every output
 * into 0..1. Mix blends each channel linearly with a weight.
 */
using System;
using System.Windows.Media;
 

namespace zaldaNia.Canvas.Drawing
{
    public class ColorConverter
    {
        public static Color FromHsba(double hue, double saturation, double brightness, double alpha)
        {
            int r = 0;
            int g = 0;
            int b = 0;
            // Zero saturation gives a gray, with all three channels equal to the brightness.
            // Adding 0.5 before truncating rounds it, so brightness 0.5 gives 128.
            if (saturation == 0) {
                int bri = (int)(brightness * 255.0 + 0.5);
                b = bri;
                g = bri;
                r = bri;
            }
            else {
                // Only the fractional part of hue is used, so 1.25 acts like 0.25. Scaled by 6, it
                // picks a sector from 0 to 5, and f is the position inside that sector. For
                // example, hue 0.25 gives hueEven 1.5, sector 1 and f 0.5.
                double hueEven = (hue-Math.Floor(hue))*6.0;
                double f = hueEven - Math.Floor(hueEven);
                // p is the lowest channel level, q falls from brightness towards p across the
                // sector, and t rises from p towards brightness.
                double p = brightness*(1.0 - saturation);
                double q = brightness*(1.0 - saturation*f);
                double t = brightness*(1.0 - (saturation*(1.0 - f)));
                // In each sector one channel sits at brightness and one sits at p, and the third
                // moves. In sector 1 red falls through q, so hue 0.25 with full saturation and
                // brightness gives red 128.
                switch ((int)hueEven) {
                    case 0:
                        r = (int)(brightness*255.0 + 0.5);
                        g = (int)(t*255.0 + 0.5);
                        b = (int)(p*255.0 + 0.5);
                        break;
                    case 1:
                        r = (int)(q*255.0 + 0.5);
                        g = (int)(brightness*255.0 + 0.5);
                        b = (int)(p*255.0 + 0.5);
                        break;
                    case 2:
                        r = (int)(p*255.0 + 0.5);
                        g = (int)(brightness*255.0 + 0.5);
                        b = (int)(t*255.0 + 0.5);
                        break;
                    case 3:
                        r = (int)(p*255.0 + 0.5);
                        g = (int)(q*255.0 + 0.5);
                        b = (int)(brightness*255.0 + 0.5);
                        break;
                    case 4:
                        r = (int)(t*255.0 + 0.5);
                        g = (int)(p*255.0 + 0.5);
                        b = (int)(brightness*255.0 + 0.5);
                        break;
                    case 5:
                        r = (int)(brightness*255.0 + 0.5);
                        g = (int)(p*255.0 + 0.5);
                        b = (int)(q*255.0 + 0.5);
                        break;
                }
            }
            // Alpha is truncated rather than rounded, unlike the three color channels.
            return Color.FromArgb((byte)(alpha*255.0), (byte)r, (byte)g, (byte)b);
        }

		/// <summary>
		/// Brightness is max(R,G,B) and saturation (max - min) / max, as in HSB, so FromHsba
		/// reverses this method up to rounding.
		/// </summary>
		public static void ToHsba(Color color, out double hue, out double saturation, out double brightness, out double alpha)
		{
			double ir = color.R/255.0;
			double ig = color.G/255.0;
			double ib = color.B/255.0;
			double ia = color.A/255.0;

			double max = Math.Max(ib, Math.Max(ir, ig));
			double min = Math.Min(ib, Math.Min(ir, ig));

			if(max == min) {
				hue = 0;
			} else if(max == ir) {
				// When red is the largest channel, the hue lies within a sixth of 0. It comes out
				// negative when blue exceeds green, so 1 is added to wrap it. Magenta (255,0,255)
				// gives -1/6 + 1 = 5/6.
				hue = 0.16666666666666666*(ig - ib)/(max - min);
				if(ig < ib) hue += 1.0;
			} else if(max == ig) {
				// When green is the largest channel, the hue is centred on 1/3.
				hue = 0.16666666666666666*(ib - ir)/(max - min) + 0.3333333333333333;
			} else {
				// When blue is the largest channel, the hue is centred on 2/3.
				hue = 0.16666666666666666*(ir - ig)/(max - min) + 0.6666666666666666;
			}

			if(max == min) {
				saturation = 0;
			} else {
				// Here max is above min, and min is at least 0, so max is positive and the
				// division is defined.
				saturation = (max - min)/max;
			}

			// clip the result
			saturation = Math.Min(1.0, Math.Max(0.0, saturation));
			hue = Math.Min(1.0, Math.Max(0.0, hue));
			brightness = Math.Min(1.0, Math.Max(0.0, max));
			alpha = Math.Min(1.0, Math.Max(0.0, ia));
		}

		/// <summary>
		/// ratio is the weight of color0, so 1 returns color0 and 0 returns color1. Mixing red
		/// values 200 and 100 at 0.25 gives 50 + 75 = 125. Each channel is rounded before the cast
		/// to byte.
		/// </summary>
		public static Color Mix(Color color0, Color color1, double ratio)
		{
			double d = 1.0 - ratio;
			double a0 = color0.A*ratio + color1.A*d;
			double r0 = color0.R*ratio + color1.R*d;
			double g0 = color0.G*ratio + color1.G*d;
			double b0 = color0.B*ratio + color1.B*d;
			return Color.FromArgb((byte)Math.Round(a0), (byte)Math.Round(r0), (byte)Math.Round(g0), (byte)Math.Round(b0));
		}
    }
}
