/*
 * Draws a single coloured point as a square of pixels. Its camera-space position gives the screen
 * location and the square's size. Nearby lights brighten its colour against the frame background,
 * and the square is written into the frame together with its depth.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Tribit.Drawing;

namespace Tribit.World.Nodes
{
    public class Voxel : Node
    {
        public Color Color { get; set; }
        public Voxel()
        {
            this.Color = Color.Purple;
        }
        public void Draw(Frame frame, IEnumerable<Light> lights)
        {
            Vector3 drawVector = this.CameraCalculatedPosition;
            // Negative camera Z is behind the viewer, so nothing is drawn.
            if (drawVector.Z < 0)
            {
                return;
            }

            // The size shrinks as Z grows: Z=0.5 gives about 188, Z=1 about 2.2, and from roughly
            // Z=1.002 the formula turns negative and is raised to 0.1.
            float pixelSize =
                (202.0500f - (float)(System.Math.Pow(200, (drawVector.Z - 0.0001f))));
            if (pixelSize <= 0) pixelSize = 0.1f;
            // Camera-space X and Y are offsets from the frame centre, e.g. X=−10 on a 320-wide
            // frame gives column 150.
            int locX = (int)(drawVector.X + frame.Width / 2f);
            int locY = (int)(drawVector.Y + frame.Height / 2f);


            if (locX < 0 || locY < 0 || locX >= frame.Width || locY >= frame.Height)
            {
                return;
            }

            // Ambient level 20 plus max(0, Power − distance) for each light, then capped at 50 and
            // divided by 55: the blend weight runs from about 0.36 unlit to about 0.91 fully lit.
            float lightLevel = 20;
            foreach (Light light in lights)
            {
                float l = (WorldCalculatedPosition - light.WorldCalculatedPosition).Length();
                lightLevel += System.Math.Max(0, light.Power - l);
            }
            Color testColor = Color.Blend(frame.Background, (System.Math.Min(lightLevel, 50) / 55));

            // Blend keeps the voxel's own alpha, so voxels with alpha 10 or less are skipped
            // entirely.
            if (testColor.A > 10)
                for (float xx = -(pixelSize / 2); xx < (pixelSize / 2); xx += 0.5f)
                    for (float yy = -(pixelSize / 2); yy < (pixelSize / 2); yy += 0.5f)
                    {
                        // Half-pixel steps mean a pixel can be written more than once; even the
                        // 0.1 minimum size gives one sample, at the centre pixel.
                        int newLocX = (int)(locX + xx);
                        int newLocY = (int)(locY + yy);
                        // The square's edges may leave the frame even when its centre is inside.
                        if (newLocX < 0 || newLocY < 0 || newLocX >= frame.Width || newLocY >= frame.Height)
                        {
                            continue;
                        }
                        frame.SetColor(newLocX, newLocY, testColor, drawVector.Z);
                    }
        }
    }
}
