/*
 * Captures what ConsoleRenderer.Draw writes by pointing the process's standard-output descriptor
 * at a temporary file through libc, then compares the exact ANSI escape text. It only runs where
 * libc can be loaded.
 */
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Tribit.Drawing;
using Xunit;

namespace Tribit.Tests
{
    public class ConsoleRendererTests
    {
        /// <summary>
        /// Descriptor 1 is standard output; dup keeps a copy so it can be restored afterwards.
        /// </summary>
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);
        [DllImport("libc")] static extern int close(int fd);

        [Fact]
        public void DrawWritesEachRowWithTheCellsThatColorMapperPicks()
        {
            ColorMapper.Initialize();
            var red = Color.FromArgb(255, 0, 0);
            // A 2x2 frame on blue with only the top row set at depth 0: pure red, then a red and
            // yellow half mix. The bottom row stays transparent.
            var frame = new Frame(2, 2, Color.FromArgb(0, 0, 255));
            frame.SetColor(0, 0, red, 0);
            frame.SetColor(1, 0, ColorMapper.GetAverage(red, Color.FromArgb(255, 255, 0)), 0);

            var path = Path.GetTempFileName();
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Write))
            {
                int saved = dup(1);
                // On Unix the file handle's value is its descriptor, so dup2 makes descriptor 1
                // write into the temporary file.
                dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
                // The finally block restores and closes the saved descriptor even if Draw throws;
                // otherwise later output would keep going into the file.
                try { ConsoleRenderer.Draw(frame); }
                finally { dup2(saved, 1); close(saved); }
            }
            // The file is read only after the using block has closed the stream.
            var output = File.ReadAllText(path, Encoding.UTF8);
            File.Delete(path);

            // Red blank, then red and yellow half mix; the transparent row takes the blue background.
            Assert.Equal("\x1b[1;1H\x1b[30;101m \x1b[93;101m▒\x1b[2;1H\x1b[30;104m  \x1b[0m", output);
        }
    }
}
