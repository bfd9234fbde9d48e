/*
 * One console cell: a glyph with foreground and background ConsoleColor; IsText tells real text
 * apart from dithering glyphs.
 */
using System;

namespace Tribit.Drawing
{
    public struct ConsolePixel
    {
        public char Character;
        public ConsoleColor Foreground;
        public ConsoleColor Background;

        public bool IsText()
        {
            return Character != '▒' && Character != '░' && Character != ' ' && !char.IsControl(Character);
        }
    }

}
