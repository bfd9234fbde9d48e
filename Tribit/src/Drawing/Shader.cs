using System;
using System.Drawing;

namespace Tribit.Drawing
{
    public interface IShader
    {
        /// <summary>
        /// Processes the whole frame once per frame.
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        Frame Process(Frame frame, TimeSpan time);

        /// <summary>
        /// Processes a pixel at the index x,y of the framebuffer.
        /// </summary>
        /// <param name="pixel"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        Color Process(Color pixel, int x, int y, TimeSpan time);

        /// <summary>
        /// Advances the shader before the frame is processed.
        /// </summary>
        Frame Progress(Frame frame, TimeSpan time);
    }


    /// <summary>
    /// Default whole-frame pass: Progress once, then every pixel through the per-pixel Process.
    /// </summary>
    public abstract class Shader : IShader
    {
        public abstract Color Process(Color pixel, int x, int y, TimeSpan time);
        public virtual Frame Process(Frame frame, TimeSpan time)
        {
            Progress(frame, time);
            for (int x = 0; x < frame.Width; x++)
            for (int y = 0; y < frame.Height; y++)
            {
                var pixel = Process(frame[x, y], x, y, time);
                // Results matching the background RGB are not written, whatever their alpha.
                if (pixel.R == frame.Background.R && pixel.G == frame.Background.G && pixel.B == frame.Background.B)
                    continue;
                // Depth -1 is closer than any cell still at infinity, so shader output usually
                // wins.
                frame.SetColor(x, y, pixel, -1);
            }
            return frame;
        }

        public virtual Frame Progress(Frame frame, TimeSpan time)
            => frame;
    }
}
