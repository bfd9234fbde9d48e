/*
 * Builds a floor, an anchor that carries four small lit spheres, and a recipe-driven sphere at the
 * anchor's centre, then animates them on a warped clock. The spheres chase each other round the
 * anchor, the camera target sweeps down while the camera orbits, and the field of view pulses. At
 * the end the view collapses and the background fades to black before Finished is set.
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
    public class Scene1 : Scene
    {
        private readonly Color color1 = Color.FromArgb(23, 190, 187);
        private readonly Color color2 = Color.FromArgb(51, 92, 103);
        private readonly Color color3 = Color.FromArgb(45, 49, 66);
        private readonly Color color4 = Color.FromArgb(232, 27, 20);
        private readonly Color color5 = Color.FromArgb(196, 166, 157);

        #region Nodes

        INode floor1;
        INode pillar1;
        INode anchor;

        INode sphere1;
        INode sphere2;
        INode sphere3;
        INode sphere4;
        INode sphere5;
        INode sphere6;

        #endregion Nodes

        public override void Initialize()
        {
            Background = Color.White;

            // Camera
            Camera.SetFieldOfView(1.497496f).SetScale(1f);

            // ElapsedSeconds is set to zero here so the first frame does not use a value left over
            // from another scene.
            Library.Set(LibValue.ElapsedSeconds, 0);

            var recipe = Chef.Load("636250272065412781");

            // Environment
            floor1 = ObjectGenerator.Cube(30, 1, 30, color5);
            AddChild(floor1);
            floor1.Position = new Vector3(0, 75, 0);

            // Spheres
            anchor = new Node();
            anchor.Position = new Vector3(0, 0, 0);
            AddChild(anchor);

            sphere1 = ObjectGenerator.Sphere(6);
            anchor.AddChild(sphere1);
            sphere2 = ObjectGenerator.Sphere(4);
            anchor.AddChild(sphere2);
            sphere3 = ObjectGenerator.Sphere(2);
            anchor.AddChild(sphere3);
            sphere4 = ObjectGenerator.Sphere(1);
            anchor.AddChild(sphere4);

            sphere5 = ObjectGenerator.DynamicSphere(20, recipe);
            anchor.AddChild(sphere5);
            sphere5.Position = new Vector3(0, 0, 0);

            sphere1.AddChild(new Light(1f * 100));
            sphere2.AddChild(new Light(1f * 60));
            sphere3.AddChild(new Light(1f * 40));
            sphere4.AddChild(new Light(1f * 20));
        }

        public override void UpdateScene(TimeSpan elapsed)
        {

            float speed = 3.0f / 7.0f;

            // speed is 3/7, so time = (elapsed − 0.257) × 0.857. At elapsed 0 this is about −0.22,
            // and it reaches 0 at 0.257 s.
            float time = (float)elapsed.TotalSeconds * 1.0f - speed * 0.6f;
            time *= speed * 2;

            Library.Set(LibValue.ElapsedSeconds, Math.Pow(time, 2));

            // This reduces to (1 − sin(min(1, time + 0.6)·π/2)) × 3000. That is about 1314 at time
            // −0.22 and 0 from time 0.4 on, so the target drops onto the origin.
            double targetY = -(-1 - (Math.Sin(-Math.Min(1, time + 0.6f) * Math.PI / 2))) * 3000;
            Camera.SetTarget(0, (float)targetY, 0);

            float rotSp = 1.067f;
            Vector3 cameraPosition = new Vector3((float)Math.Sin(time * 4 * rotSp + 1) * 350, 0, (float)Math.Cos(time * 2 * rotSp + 1) * 350);
            // The orbit is scaled by sin(min(1, (time − 1)·0.1)·π/2) + 0.01. This is 0.01 at time
            // 1 and grows to 1.01 at time 11; before time 1 it is slightly negative, which mirrors
            // the position.
            cameraPosition *= (float)Math.Sin(Math.Min(1, (time - 1) * 0.1f) * Math.PI / 2) + 0.01f;

            float t1 = time;
            float t2 = time - 0.4f;
            float t3 = time - 0.7f;
            float t4 = time - 0.9f;

            // All four spheres share one circle of radius 60 round the anchor. Their clocks lag by
            // 0.4, 0.7 and 0.9, so they trail sphere1 by 1.2, 2.1 and 2.7 rad.
            sphere1.Position = new Vector3((float)Math.Sin(t1 * 3) * 60, 0, (float)Math.Cos(t1 * 3) * 60);
            sphere2.Position = new Vector3((float)Math.Sin(t2 * 3) * 60, 0, (float)Math.Cos(t2 * 3) * 60);
            sphere3.Position = new Vector3((float)Math.Sin(t3 * 3) * 60, 0, (float)Math.Cos(t3 * 3) * 60);
            sphere4.Position = new Vector3((float)Math.Sin(t4 * 3) * 60, 0, (float)Math.Cos(t4 * 3) * 60);

            anchor.Rotation = new Vector3(t4, 0, -0.7f);

            // The pulse spikes once every 3/7 s of real time. At the start of each period it is
            // −log(0.5) − 0.2 ≈ 0.49, and it falls to 0 after about 0.106 s, where the Max clamp
            // holds it.
            float pulse = ((float)Math.Max(0.2, -Math.Log((elapsed.TotalSeconds + 0.05f) % (speed * 1) * 3 + 0.5) * 1) - 0.2f);

            Camera.SetFieldOfView(1.5655639f + (pulse * (time / 20)));

            float endTime = 17.5f;

            // Time 17.5 comes at about 20.7 s of real time. From there the orbit shrinks by a
            // factor of 1 + 100t, each background channel loses 500 per second and reaches 0 at t
            // = 0.51, and the field of view narrows by 3 per second down to 0.01.
            if (time > endTime)
            {
                float t = time - endTime;
                cameraPosition /= (1.0f + t * 100);
                Background = ColorMapper.SafeFromArgb(255, 255 - (int)(t * 500), 255 - (int)(t * 500), 255 - (int)(t * 500));
                Camera.SetFieldOfView(Math.Max(0.01f, 1.5655639f - t * 3));
            }
            // Time 18 comes at about 21.26 s of real time.
            if (time > endTime + 0.5f)
            {
                Finished = true;
            }

            Camera.SetPosition(cameraPosition);

            Camera.Update();
        }
    }
}
