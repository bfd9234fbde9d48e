/*
 * Spins a recipe-driven cylinder in front of the camera, later brings a dynamic ball into view,
 * and pulls the camera back at the end. Meanwhile a SnazzyTextShader overlays lines from a list
 * that changes every 2.333 s. The phases are keyed to real seconds: motion stops at 23 s, the ball
 * is parked far away and the camera retreats from 24.6 s, and Finished is set after 39.42 s.
 */
using System;
using System.Drawing;
using System.Numerics;
using Tribit.DemoTest1.Shaders;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World;
using Tribit.World.Nodes;

namespace Tribit.DemoTest1.Scenes
{
    public class Scene4 : Scene
    {
        public Recipe MuhRecipe { get; set; }

        #region Nodes

        INode pipe1;
        INode light1;
        INode ball1;

        #endregion Nodes

        SnazzyTextShader snazzyShader;

        public override void Initialize()
        {
            Background = Color.Black;

            // Camera
            Camera.SetFieldOfView(1.5655639f).SetScale(1f);


            Library.Set(LibValue.ElapsedSeconds, 0);


            pipe1 = ObjectGenerator.DynamicCylinder(40, 17, Chef.Load("636250272065412781"));
            pipe1.Rotation = new Vector3((float)Math.PI / 2, 0, (float)Math.PI / 2);
            AddChild(pipe1);

            light1 = new Light(1f * 60);
            AddChild(light1);

            ball1 = ObjectGenerator.DynamicSphere(10, Chef.Load("636251041482896611"));
            ball1.Position = new Vector3(10000, 10000, 10000);
            AddChild(ball1);

            Shader = snazzyShader = new SnazzyTextShader("1234567890", 13f, 160, 80, 0.85714f);
        }

        public override void UpdateScene(TimeSpan elapsed)
        {
            // time = (elapsed + 0.11) × 0.985, which is about 0.108 at elapsed 0.
            var time = (float)elapsed.TotalSeconds * 1f + 0f + 0.01f + 0.1f;
            time *= 0.985f;

            Library.Set(LibValue.ElapsedSeconds, time);


            string[] greetings = { "", "", "", "greetz to", "sparrow squad", "tentvan team", "qorvex", "malto", "","","kvx", "moonhat", "blitz codework", "","", "", "" };
            int lineIndex = ((int)Math.Floor(elapsed.TotalSeconds / 2.333341121673584d));

            // The double modulo keeps the index in range when time is negative. The 17 entries
            // repeat every 17 × 2.333 ≈ 39.7 s.
            snazzyShader.Text = greetings[(lineIndex % greetings.Length + greetings.Length) % greetings.Length];

            if (elapsed.TotalSeconds > 39.42f)
            {
                Finished = true;
            }

            if (elapsed.TotalSeconds > 24.6f)
            {
                float pullBackTime = (float)elapsed.TotalSeconds - 24.6f;
                ball1.Position = new Vector3(10000, 10000, 10000);

                Camera.SetPosition(0, 0, -152.4071f + pullBackTime * 10);
            }

            // From 23 s on the method returns early, so the pipe rotation and field of view keep
            // their last values. Between 23 and 24.6 s the camera holds still.
            if (elapsed.TotalSeconds > 23)
            {
                Camera.Update();
                return;
            }
            pipe1.Rotation = new Vector3((float)Math.PI / 2, 0, (float)Math.PI / 2 - time * 1);



            if (time <= 15)
            {
                // Up to time 15 the camera Z is −75 − 30/time: about −352 at the start and −85 at
                // time 3.
                Camera.SetPosition(0, 0, -75 - (1 / (time / 3)) * 10);
            }
            if (time > 15)
            {
                Camera.SetPosition(0, 0, -75 - (time - 15) * 10);
            }



            if (elapsed.TotalSeconds > 18.6f)
            {
                // In the 18.6–23 s window, time/6 floors to 3, so the ball sits at Z = 950 − 1050
                // = −100.
                float ballZ = 1300 - 350 - (float)Math.Floor(time / 6) * 350;
                ball1.Position = new Vector3(0, 0, ballZ);
            }

            // tan(sin(15·time) + 0.4)/30 peaks near tan(1.4)/30 ≈ 0.19 and is clamped to 0 when
            // negative, which gives short zoom pulses.
            Camera.SetFieldOfView(1.5655639f + (float)Math.Max(0, Math.Min(1, Math.Tan(Math.Sin(time * 15) + 0.4f) / 30)));
            Camera.Update();
        }
    }
}
