/*
 * Precomputes how to approximate any RGB color with one console cell: a ConsoleColor background,
 * an optional foreground and a space, light-shade or medium-shade glyph. Initialize mixes every
 * pair of the sixteen palette colors into a list of reachable colors, then fills a 26×26×26 lookup
 * table by nearest-color search over that list. GetDitheredConsolePixel afterwards only indexes
 * the table, so Initialize must run first; before it, table cells are null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Tribit.Drawing
{
    /// <summary>
    /// Maps system Colors onto dithered ConsolePixels built from the ConsoleColor palette.
    /// </summary>
    public class ColorMapper
    {
        /// <summary>
        /// Makes repeated Initialize calls return at once.
        /// </summary>
        private static bool initialized;


        /// <summary>
        /// This list is declared once, and read-only throughout the application.
        /// </summary>
        static readonly Dictionary<ConsoleColor, Color> baseColors = new Dictionary<ConsoleColor, Color>()
        {
            {ConsoleColor.Black, Color.FromArgb(0, 0, 0)},
            {ConsoleColor.DarkBlue, Color.FromArgb(0, 0, 128)},
            {ConsoleColor.DarkGreen, Color.FromArgb(0, 128, 0)},
            {ConsoleColor.DarkCyan, Color.FromArgb(0, 128, 128)},
            {ConsoleColor.DarkRed, Color.FromArgb(128, 0, 0)},
            {ConsoleColor.DarkMagenta, Color.FromArgb(128, 0, 128)},
            {ConsoleColor.DarkYellow, Color.FromArgb(128, 128, 0)},
            {ConsoleColor.Gray, Color.FromArgb(192, 192, 192)},
            {ConsoleColor.DarkGray, Color.FromArgb(128, 128, 128)},
            {ConsoleColor.Blue, Color.FromArgb(0, 0, 255)},
            {ConsoleColor.Green, Color.FromArgb(0, 255, 0)},
            {ConsoleColor.Cyan, Color.FromArgb(0, 255, 255)},
            {ConsoleColor.Red, Color.FromArgb(255, 0, 0)},
            {ConsoleColor.Magenta, Color.FromArgb(255, 0, 255)},
            {ConsoleColor.Yellow, Color.FromArgb(255, 255, 0)},
            {ConsoleColor.White, Color.FromArgb(255, 255, 255)}
        };

        public static void Initialize()
        {
            if (initialized)
                return;

            var mixedColors = new Dictionary<Color, ConsolePixel>();
            foreach (var baseColor in baseColors)
            {
                // A solid palette color replaces any mix that produced the same color.
                if (mixedColors.ContainsKey(baseColor.Value))
                    mixedColors.Remove(baseColor.Value);

                mixedColors.Add(baseColor.Value, new ConsolePixel
                {
                    Background = baseColor.Key,
                    Character = ' '
                });

                // Example: Black background with White foreground gives (85,85,85) for '░' at one
                // third and (127,127,127) for '▒' at one half.
                foreach (var mixColor in baseColors.Where(x => x.Key != baseColor.Key))
                {
                    var clr = GetAverage(baseColor.Value, mixColor.Value, 1f / 3);
                    var pix = new ConsolePixel
                    {
                        Background = baseColor.Key,
                        Foreground = mixColor.Key,
                        Character = '░'
                    };
                    // A '░' mix takes over a matching '▒' entry, but never a solid or earlier '░'
                    // entry.
                    if (mixedColors.ContainsKey(clr) && mixedColors[clr].Character == '▒')
                        mixedColors.Remove(clr);
                    if (!mixedColors.ContainsKey(clr))
                        mixedColors.Add(clr, pix);

                    var clr2 = GetAverage(baseColor.Value, mixColor.Value, 0.5);
                    var pix2 = new ConsolePixel
                    {
                        Background = baseColor.Key,
                        Foreground = mixColor.Key,
                        Character = '▒'
                    };
                    // '▒' is added only when no cell yet gives this color.
                    if (!mixedColors.ContainsKey(clr2))
                        mixedColors.Add(clr2, pix2);

                }
            }

            mixedColorArray = mixedColors.Select(x => Tuple.Create(x.Key, x.Value)).ToArray();

            // Each axis samples 0, 10, ..., 250; index i = 2*676 + 3*26 + 4 decodes to r=2, g=3,
            // b=4, color (20,30,40).
            for (int i = 0; i < 26 * 26 * 26; i++)
            {
                var r = i / 26 / 26;
                var g = i / 26 % 26;
                var b = i % 26;
                var c = SafeFromArgb(255, r * 10, g * 10, b * 10);
                var closest = FindClosestConsolePixel(c);
                mixedColorMap[r, g, b] = Tuple.Create(closest, c);
            }

            initialized = true;
        }

        static Tuple<ConsolePixel, Color>[,,] mixedColorMap = new Tuple<ConsolePixel, Color>[26, 26, 26];

        public static ConsolePixel GetDitheredConsolePixel(Color c)
        {
            // Truncating division picks the cell for the sample at or below each channel; 255/10 =
            // 25 is the last index, and (200,105,37) uses the pixel precomputed for (200,100,30).
            var closest = mixedColorMap[c.R / 10, c.G / 10, c.B / 10];
            return closest.Item1;
        }

        static Tuple<Color, ConsolePixel>[] mixedColorArray;

        /// <summary>
        /// Linear blend per channel, c2Weight 0 gives c1 and 1 gives c2; alpha is dropped, so the
        /// result is opaque, and fractions are truncated.
        /// </summary>
        public static Color GetAverage(Color c1, Color c2, double c2Weight = 0.5) =>
            Color.FromArgb(
                (int)(c1.R * (1 - c2Weight) + c2.R * c2Weight),
                (int)(c1.G * (1 - c2Weight) + c2.G * c2Weight),
                (int)(c1.B * (1 - c2Weight) + c2.B * c2Weight));

        /// <summary>
        /// Clamps each component into 0..255 so Color.FromArgb never throws for out-of-range input;
        /// e.g. r = 300 becomes 255 and -5 becomes 0.
        /// </summary>
        public static Color SafeFromArgb(int a, int r, int g, int b)
        {
            a = Math.Max(0, Math.Min(255, a));
            r = Math.Max(0, Math.Min(255, r));
            g = Math.Max(0, Math.Min(255, g));
            b = Math.Max(0, Math.Min(255, b));
            return Color.FromArgb(a, r, g, b);
        }



        /// <summary>
        /// Linear scan over all mixed colors; on equal distance the earlier array entry wins
        /// because the comparison is strict.
        /// </summary>
        private static ConsolePixel FindClosestConsolePixel(Color c)
        {
            Tuple<Color, ConsolePixel> closestColor = null;
            var closestDistance = double.MaxValue;

            for (var i = 0; i < mixedColorArray.Length; i++)
            {
                var col = mixedColorArray[i];
                var distance = GetColorDistance(c, col.Item1);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestColor = col;
                }
            }

            return closestColor.Item2;
        }

        /// <summary>
        /// Straight Euclidean distance in RGB, with no perceptual weighting.
        /// </summary>
        private static double GetColorDistance(Color c1, Color c2)
        {
            double rd = c1.R - c2.R;
            double gd = c1.G - c2.G;
            double bd = c1.B - c2.B;
            return Math.Sqrt(rd * rd + gd * gd + bd * bd);
        }
    }
}
