/*
 * Wraps a System.Drawing.Color and converts between its 0–255 alpha and a 0–100 transparency
 * scale, where 0 is opaque and 100 is fully transparent. Static members provide a named palette,
 * channel accessors and a linear gradient between two colors.
 */
using System;
using System.Linq;
using System.Drawing;

namespace PinescriptInterface
{
    /// <summary>
    /// Builtin Color types
    /// </summary>
    public class color
    {
        System.Drawing.Color CurrentColor;

        public color(System.Drawing.Color color)
        {
            CurrentColor = color;
        }

        /// <summary>
        /// The arguments arrive as r, g, b, a, but FromArgb takes alpha first, so they are
        /// reordered here.
        /// </summary>
        public color(int r,int g,int b,int a)
        {
            CurrentColor = System.Drawing.Color.FromArgb(a,r,g,b);
        }

        public static color New(color c,int transparency)
        {
            // This uses integer math clamped to 0–255. Transparency 40 gives 255 - 10200/100 =
            // 153, transparency 0 gives 255, and values above 100 clamp to 0.
            var a = Math.Max(0, Math.Min(255, 255 - transparency * 255 / 100));
            var NewColor = Color.FromArgb(a, c.CurrentColor);
            return new color(NewColor);
        }

        public static color New(string ColorString, int transparency)
        {
            var a = Math.Max(0, Math.Min(255, 255 - transparency * 255 / 100));
            // Only the alpha of the parsed HTML color string is replaced, and its RGB channels are
            // kept.
            var NewColor = Color.FromArgb(a, ColorTranslator.FromHtml(ColorString));
            return new color(NewColor);
        }


        /// <summary>
        /// Every palette entry is fully opaque because rgb fixes alpha at 255.
        /// </summary>
        public static color aqua = rgb(0, 188, 212);
        public static color black = rgb(54, 58, 69);
        public static color blue = rgb(33, 150, 243);
        public static color fuchsia = rgb(224, 64, 251);
        public static color gray = rgb(120, 123, 134);
        public static color green = rgb(76, 175, 80);
        public static color lime = rgb(0, 230, 118);
        public static color maroon = rgb(136, 14, 79);
        public static color navy = rgb(49, 27, 146);
        public static color olive = rgb(128, 128, 0);
        public static color orange = rgb(255, 152, 0);
        public static color purple = rgb(156, 39, 176);
        public static color red = rgb(255, 82, 82);
        public static color silver = rgb(178, 181, 190);
        public static color teal = rgb(0, 137, 123);
        public static color white = rgb(255, 255, 255);
        public static color yellow = rgb(255, 235, 59);

        public static int r(color c) => c.CurrentColor.R;
        public static int g(color c) => c.CurrentColor.G;
        public static int b(color c) => c.CurrentColor.B;
        public static int t(color c)
        {
            var InverseAlpha = 255 - c.CurrentColor.A;
            // This is the inverse of New, with truncation: alpha 153 gives (102 * 100) / 255 = 40.
            return (InverseAlpha * 100)/255;
        }

        public static color rgb(int r,int g,int b) 
        {
            return new color(Color.FromArgb(255, r, g, b));
        }

        public static color from_gradient(object value, object bottom_value, object top_value, object bottom_color, object top_color)
        {
            var Value = Convert.ToDouble(value);
            var Bottom = Convert.ToDouble(bottom_value);
            var Top = Convert.ToDouble(top_value);
            var BottomColor = ((color)bottom_color).CurrentColor;
            var TopColor = ((color)top_color).CurrentColor;
            // Unless Value is NaN, execution reaches the division only when Bottom < Value < Top.
            // So Top equal to or below Bottom never leads to a division by zero.
            if (Value <= Bottom) return new color(BottomColor);
            if (Value >= Top) return new color(TopColor);

            var Fraction = (Value - Bottom) / (Top - Bottom);
            // Each channel, alpha included, moves linearly by Fraction. Halfway from 0 to 255
            // gives 127.5, which Math.Round's default to-even rounding turns into 128.
            int Mix(int From, int To) => (int)Math.Round(From + (To - From) * Fraction);
            return new color(Color.FromArgb(Mix(BottomColor.A, TopColor.A), Mix(BottomColor.R, TopColor.R),
                Mix(BottomColor.G, TopColor.G), Mix(BottomColor.B, TopColor.B)));
        }

    }

}
