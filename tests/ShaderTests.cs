/*
 * Tests for Shader.Process over a whole frame, using a stub shader to show which results are
 * written and at what depth, and checking that SnazzyTextShader only draws when it has text.
 */
using System;
using System.Drawing;
using Tribit.DemoTest1.Shaders;
using Tribit.Drawing;
using Xunit;

namespace Tribit.Tests
{
    public class ShaderTests
    {
        /// <summary>Gives the background at x = 0 and red elsewhere.</summary>
        class RedShader : Shader
        {
            /// <summary>
            /// Alpha 9 black differs from the frame's Color.Black only in alpha, yet it is still
            /// treated as background.
            /// </summary>
            public override Color Process(Color pixel, int x, int y, TimeSpan time) => x == 0 ? Color.FromArgb(9, 0, 0, 0) : Color.Red;
        }

        [Fact]
        public void ProcessWritesResultsInFrontExceptTheBackgroundColour()
        {
            var frame = new Frame(3, 1, Color.Black);
            // The blue cell at depth 0.5 is overwritten and its depth becomes -1, which puts the
            // shader's output in front.
            frame.SetColor(2, 0, Color.Blue, 0.5f);
            new RedShader().Process(frame, TimeSpan.Zero);
            Assert.Equal(0, frame[0, 0].A);
            Assert.Equal(Color.Red, frame[1, 0]);
            Assert.Equal(Color.Red, frame[2, 0]);
            Assert.Equal(-1, frame.zBuffer[2, 0]);
        }

        [Fact]
        public void SnazzyTextShaderDrawsItsTextOnly()
        {
            var shader = new SnazzyTextShader("HELLO", 16f, 160, 80, 0.85714f);
            Assert.True(Drawn(shader) > 20);
            // With empty text the shader leaves every cell transparent.
            shader.Text = "";
            Assert.Equal(0, Drawn(shader));
        }

        /// <summary>
        /// Counts the non-transparent cells after processing a fresh black 160x60 frame at 1 s.
        /// </summary>
        static int Drawn(Shader shader)
        {
            var frame = new Frame(160, 60, Color.Black);
            shader.Process(frame, TimeSpan.FromSeconds(1));
            int drawn = 0;
            for (int x = 0; x < frame.Width; x++)
                for (int y = 0; y < frame.Height; y++)
                    if (frame[x, y].A > 0) drawn++;
            return drawn;
        }
    }
}
