/*
 * Mixes a colour into a background colour channel by channel, keeping the foreground colour's
 * alpha.
 */
using System.Drawing;

namespace Tribit
{
    public static class ColorExtensions
    {
        /// <summary>
        /// amount weights the foreground: 1 gives color, 0 gives backColor's RGB, and each mixed
        /// channel is truncated to a byte.
        /// </summary>
        public static Color Blend(this Color color, Color backColor, double amount)
        {
            byte a = color.A;
            byte r = (byte)((color.R * amount) + backColor.R * (1 - amount));
            byte g = (byte)((color.G * amount) + backColor.G * (1 - amount));
            byte b = (byte)((color.B * amount) + backColor.B * (1 - amount));
            return Color.FromArgb(a, r, g, b);
        }
    }
}
