/*
 * Draws a text string into an off-screen bitmap and makes each frame pixel take the bitmap's pixel
 * at the same coordinates. Progress clears the bitmap to the frame's background, then draws the
 * text twice, clipped once to the top half and once to the bottom, each copy with a black shadow.
 * The two halves slide apart horizontally by a tangent term and come back together. The per-pixel
 * Process shows whatever Progress last drew.
 */
using System;
using System.Drawing;
using Tribit.Drawing;

namespace Tribit.DemoTest1.Shaders
{
    public class SnazzyTextShader : Shader
    {
        Bitmap bmp;
        Graphics gfx;

        string text;
        public string Text { 
            get => text;  
            set 
            {
                text = value;
                // The setter recentres the text on a 160-wide area, estimating each character as
                // 0.6 × fontSize wide.
                xOffset = 80 - fontSize * 0.6f * text.Length / 2;
            } 
        }

        float fontSize;
        Font font;

        float stringWidth;
        float stringHeight;
        float xOffset;
        float yOffset;

        int cutOffset = 1;

        float speed;

        public SnazzyTextShader(string text, float fontSize, int width, int height, float speed = 1)
        {
            Text = text;
            this.fontSize = fontSize;
            font = new Font("Consolas", fontSize, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Pixel);

            this.stringHeight = fontSize * 1.1f;
            this.stringWidth = fontSize * 0.6f * text.Length;

            this.speed = speed;

            bmp = new Bitmap(width, height);
            gfx = Graphics.FromImage(bmp);

            this.xOffset = width / 2 - stringWidth / 2;
            this.yOffset = height / 2 - stringHeight / 2;
        }

        public override Frame Progress(Frame frame, TimeSpan time)
        {
            // tan(x + π/2) equals −cot(x), so modif blows up whenever speed × time is an even
            // number. That happens every 2/speed s, or 2.333 s at 0.85714. In between, modif is
            // near 0, and values under 0.2 are zeroed so the text rests.
            float modif = (float)Math.Tan(time.TotalSeconds * Math.PI / 2 * speed + Math.PI / 2);
            if (Math.Abs(modif) < 0.2) { modif = 0; }
            if (speed == 0){modif = 0;}
            using (var background = new SolidBrush(frame.Background)) gfx.FillRectangle(background, 0, 0, frame.Width, frame.Height);

            // The split line sits at half the frame height plus cutOffset. The top half shifts by
            // +modif and the bottom half by −modif, and each black shadow shifts twice as far.
            gfx.SetClip(new Rectangle(0, 0, frame.Width, frame.Height / 2 + cutOffset));
            gfx.DrawString(Text, font, Brushes.Black, 0 + modif * 2 + xOffset, -11 + yOffset - 1);
            gfx.DrawString(Text, font, Brushes.White, 0 + modif + xOffset, -11 + yOffset);
            gfx.SetClip(new Rectangle(0, frame.Height / 2 + cutOffset, frame.Width, frame.Height));
            gfx.DrawString(Text, font, Brushes.Black, 0 - modif * 2 + xOffset, -11 + yOffset + 1 + 1);
            gfx.DrawString(Text, font, Brushes.White, 0 - modif + xOffset, -11 + yOffset + 1);
            gfx.ResetClip();
            gfx.Flush();
            return frame;

        }

        public override Frame Process(Frame frame, TimeSpan time)
        {
            return base.Process(frame, time);
        }

        public override Color Process(Color pixel, int x, int y, TimeSpan time)
        {
            // The incoming pixel is ignored; only the bitmap decides the output.
            return bmp.GetPixel(x, y);
        }
    }
}
