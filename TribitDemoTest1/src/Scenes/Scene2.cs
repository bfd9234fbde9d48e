/*
 * Sets up a floor, a pillar with five spheres and a light below it, and a voxel model loaded by
 * name. On each update it orbits the camera round the origin while the four small spheres circle
 * the pillar and the pillar tilts, carrying them with it. UpdateScene never sets Finished, so the
 * scene does not end by itself.
 */
using System;
using System.Drawing;
using System.Numerics;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World;
using Tribit.World.Nodes;

namespace Tribit.DemoTest1.Scenes
{
    public class Scene2 : Scene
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

        public override void Initialize()
        {
            Background = Color.Black;

            // Camera
            Camera.SetFieldOfView(1.36136f).SetScale(1f);


            Library.Set(LibValue.ElapsedSeconds, 0);


            // Environment
            floor1 = ObjectGenerator.Cube(100, 1, 50, Color.MediumSeaGreen);
            AddChild(floor1);
            floor1.Position = new Vector3(0, 60, 0);

            // Pillars
            pillar1 = ObjectGenerator.Cube(3, 40, 3, Color.DarkGray);
            pillar1.Position = new Vector3(-50, 0, 0);
            AddChild(pillar1);


            // Spheres
            sphere1 = ObjectGenerator.Sphere(6);
            // The spheres are children of the pillar, so the positions set below are relative to
            // it, and the spheres follow its rotation.
            pillar1.AddChild(sphere1);
            sphere2 = ObjectGenerator.Sphere(4);
            pillar1.AddChild(sphere2);
            sphere3 = ObjectGenerator.Sphere(2);
            pillar1.AddChild(sphere3);
            sphere4 = ObjectGenerator.Sphere(1);
            pillar1.AddChild(sphere4);

            sphere5 = ObjectGenerator.Sphere(10);
            pillar1.AddChild(sphere5);

            // The large sphere hangs 40 below the pillar and carries the scene's only light, so
            // the light moves with the pillar.
            sphere5.Position = new Vector3(0, -40, 0);

            Light light = new Light(1f * 100);
            sphere5.AddChild(light);

            map1 = VoxelImporter.LoadModel("nature");
            map1.Position = new Vector3(50, 0, 0);
            AddChild(map1);
        }

        public override void UpdateScene(TimeSpan elapsed)
        {
            // Motion runs at three times real speed, but ElapsedSeconds gets the unscaled seconds.
            var time = (float)elapsed.TotalSeconds * 3f;
            Library.Set(LibValue.ElapsedSeconds, elapsed.TotalSeconds);

            // Because time runs at three times real speed, the orbit angle advances 1.5 rad per
            // real second, which is one turn every 4.19 s at radius 350.
            Vector3 cameraPosition = new Vector3((float)Math.Sin(time * 0.5) * 350, 0, (float)Math.Cos(time * 0.5) * 350);
            Camera.SetPosition(cameraPosition.X, cameraPosition.Y, cameraPosition.Z);

            float t1 = time;
            float t2 = time - 0.4f;
            float t3 = time - 0.7f;
            float t4 = time - 0.9f;

            // The spheres follow the same chase pattern as in Scene1, but on radius 20 with lags
            // of 0.4, 0.7 and 0.9.
            sphere1.Position = new Vector3((float)Math.Sin(t1 * 3) * 20, 0, (float)Math.Cos(t1 * 3) * 20);
            sphere2.Position = new Vector3((float)Math.Sin(t2 * 3) * 20, 0, (float)Math.Cos(t2 * 3) * 20);
            sphere3.Position = new Vector3((float)Math.Sin(t3 * 3) * 20, 0, (float)Math.Cos(t3 * 3) * 20);
            sphere4.Position = new Vector3((float)Math.Sin(t4 * 3) * 20, 0, (float)Math.Cos(t4 * 3) * 20);

            // The pillar tilts about X by the last sphere's clock and holds a fixed −0.7 about Z.
            pillar1.Rotation = new Vector3(t4, 0, -0.7f);

            Camera.Update();
        }
    }
}
