/*
 * Loads a voxel model named tg and orbits the camera round it while the model settles into place.
 * The view is enlarged by a growing camera scale, and a SnazzyTextShader overlays a cycling list
 * of text lines. Finished is set after 33 s.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;
using Tribit.DemoTest1.Shaders;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World;
using Tribit.World.Nodes;

namespace Tribit.DemoTest1.Scenes
{
    public class Scene6 : Scene
    {
        #region Nodes

        INode floor1;
        INode pillar1;

        INode sphere1;
        INode sphere2;
        INode sphere3;
        INode sphere4;
        INode sphere5;

        INode map1;

        #endregion Nodes

        SnazzyTextShader snazzyShader;

        public override void Initialize()
        {
            Background = Color.Black;

            // Camera
            Camera.SetFieldOfView(1.36136f).SetScale(1f);


            Library.Set(LibValue.ElapsedSeconds, 0);


            // Environment

            map1 = VoxelImporter.LoadModel("tg");
            AddChild(map1);


            Shader = snazzyShader = new SnazzyTextShader("123456789", 16f, 160, 80, 0.85714f);
        }

        public override void UpdateScene(TimeSpan elapsed)
        {
            var time = (float)elapsed.TotalSeconds * 1f;
            Library.Set(LibValue.ElapsedSeconds, time);


            // The orbit has radius 450 and turns at 0.7 rad/s, which is once every 8.98 s.
            Vector3 cameraPosition = new Vector3((float)Math.Sin(time * 0.7) * 450, 0, (float)Math.Cos(time * 0.7) * 450);
            Camera.SetPosition(cameraPosition.X, cameraPosition.Y, cameraPosition.Z);

            // The model's Y offset is −100/time³: −100 at 1 s, −12.5 at 2 s and −0.8 at 5 s, so it
            // closes in on 0.
            map1.Position = new Vector3(0, -100 / (float)Math.Pow(time, 3), 0);

            float baseFieldOfView = 1.4294279f;
            // This is the same zoom pulse as in Scene4, reaching about 0.19 above the base.
            Camera.SetFieldOfView(baseFieldOfView + (float)Math.Max(0, Math.Min(1, Math.Tan(Math.Sin(time * 15) + 0.4f) / 30)));

            string[] lines = { "", "", "", "RensaTix", "greets you.", "coding:", "cyvalia", "tracking:", "dratelor", "thank", "you", "for watching" };
            // A negative time makes this index negative; the lookup wraps it back into the array.
            int lineIndex = ((int)Math.Floor(time / 2.3333411f));

            // The 12 lines take 28 s for one pass, so at 33 s index 14 wraps to entry 2.
            snazzyShader.Text = lines[(lineIndex % lines.Length + lines.Length) % lines.Length];

            // The scale stays at 1 until time² passes 10 (about 3.16 s), then grows: 5.5 at 10 s
            // and about 55 at 33 s.
            Camera.SetScale(1 + (float)Math.Max(0, Math.Pow(time, 2) - 10) * 0.05f);

            if (time > 33)
            {
                Finished = true;
            }

            Camera.Update();
        }
    }
}
