/*
 * Writes frames straight into the Windows console screen buffer through kernel32 and user32 calls,
 * and can switch display mode or move the console window. The output handle and window handle are
 * looked up once in the static constructor and reused afterwards. Draw turns each frame color into
 * a palette cell via ColorMapper, packs the cells into Win32 CHAR_INFO records and sends the whole
 * block with one WriteConsoleOutputW call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Tribit.Drawing
{
    public static class ConsoleRenderer
    {
        const int STD_OUTPUT_HANDLE = -11;
        const int HWND_TOP = 0;
        const int SWP_NOSIZE = 0x0001;
        const int SWP_NOZORDER = 0x0004;
        const int SWP_SHOWWINDOW = 0x0040;
        
        static readonly IntPtr stdHandle;
        static readonly IntPtr consoleHandle;
        
        static ConsoleRenderer()
        {
            // Get a handle to the output buffer (the console screen)
            stdHandle = GetStdHandle(STD_OUTPUT_HANDLE);
            // May be zero when the process has no console window; SetWindowPosition checks for
            // that.
            consoleHandle = GetConsoleWindow();
        }
        
        /// <summary>
        /// Converts a frame into console character cells and writes them to the console output buffer.
        /// </summary>
        public static void Draw(Frame frame)
        {
            // Size of our printing source.
            int width = frame.Width;
            int height = frame.Height;

            // One cell per pixel in row-major order, as WriteConsoleOutput expects: index i = y *
            // width + x, so for width 80, i = 165 is x = 5, y = 2.
            var displayBuffer = new CHAR_INFO[width * height];
            for (int i = 0; i < width * height; i++)
            {
                var x = i % width;
                var y = i / width;
                var col = frame[x, y];

                // Alpha 0..255 becomes a 0..1 weight used to combine the pixel with the frame
                // background before mapping; cells left Color.Transparent have alpha 0.
                var alphaBlend = col.A / 255f;
                col = ColorExtensions.Blend(col, frame.Background, alphaBlend);
                var c = ColorMapper.GetDitheredConsolePixel(col);
                var character = c.Character;
                // Control characters are swapped for '?' before they reach the console buffer.
                if (char.IsControl(character))
                    character = '?';

                displayBuffer[i] = new CHAR_INFO(
                    character,
                    c.Foreground,
                    c.Background
                );
            }

            // Buffer size is our width
            var bufferSize = new COORD(width, height);
            // The location of our print area
            var bufferCoord = new COORD(0, 0);
            // The print area size
            var windowPosition = new SMALL_RECT(0, 0, width, height);

            // WriteConsoleOutput takes these data and sends them to the console in the right position.
            WriteConsoleOutput(
                stdHandle,
                displayBuffer,
                bufferSize,
                bufferCoord,
                ref windowPosition);
        }

        /// <summary>
        /// Sets the console display mode.
        /// </summary>
        /// <param name="fullscreen"></param>
        /// <returns>Whether it was successful or not</returns>
        public static bool SetFullscreen(bool fullscreen)
        {
            var result = SetConsoleDisplayMode(
                stdHandle,
                //1 fullscreen, 2 windowed
                fullscreen ? (uint)1 : (uint)2,
                out var coord);
            var message = new Win32Exception(Marshal.GetLastWin32Error()).Message;
            return result;
        }

        /// <summary>
        /// Does nothing when no console window exists; otherwise moves it to (x, y) in screen
        /// coordinates.
        /// </summary>
        public static void SetWindowPosition(int x, int y)
        {
            if (consoleHandle == IntPtr.Zero)
                return;
            // SWP_NOSIZE makes the zero width and height ignored, and SWP_NOZORDER makes HWND_TOP
            // ignored, so only the position changes.
            SetWindowPos(
                consoleHandle, // Handle to window
                HWND_TOP, // Placement-order handle
                x, // Horizontal position
                y, // Vertical position
                0, // Width
                0, // Height
                SWP_NOSIZE | SWP_NOZORDER | SWP_SHOWWINDOW // Window positioning flags
            );
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetStdHandle(int nStdHandle);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetConsoleDisplayMode(IntPtr ConsoleOutput,
            uint Flags,
            out COORD NewScreenBufferDimensions);
        
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

        [DllImport("kernel32.dll", EntryPoint = "WriteConsoleOutputW", CharSet = CharSet.Unicode)]
        private static extern int WriteConsoleOutput(
        IntPtr hConsole,
        CHAR_INFO[] lpBuffer,
        COORD dwBufferSize,
        COORD dwBufferCoord,
        ref SMALL_RECT lpWriteRegion);

        /// <summary>
        /// Mirrors the Win32 CHAR_INFO layout: a UTF-16 character followed by a 16-bit attribute
        /// word; CharSet.Unicode keeps the char two bytes wide.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct CHAR_INFO
        {
            public char UnicodeChar;
            public ushort Attributes;
            
            /// Initializes a new instance of the <see cref="CHAR_INFO"/> struct.
            public CHAR_INFO(char character, ConsoleColor foregroundColor, ConsoleColor backgroundColor)
            {
                UnicodeChar = character; 
                // Foreground goes in the low four bits and background in the next four; Red (12)
                // on DarkBlue (1) gives 12 | 16 = 28.
                Attributes = (ushort) ((int)foregroundColor | ((int)backgroundColor << 4));
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        struct SMALL_RECT
        {
            public short Left;
            public short Top;
            public short Right;
            public short Bottom;
            /// <summary>
            /// Int arguments are cast to short, so values beyond the short range wrap.
            /// </summary>
            public SMALL_RECT(int left, int top, int width, int height)
            {
                Left = (short)left;
                Top = (short)top;
                Right = (short)(left + width);
                Bottom = (short)(top + height);
            }
        }
        /// <summary>
        /// Win32 COORD: column x then row y, each a 16-bit value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct COORD
        {
            public short x;
            public short y;
            
            public COORD(int x, int y)
            {
                this.x = (short)x;
                this.y = (short)y;
            }
        }
    }
}
