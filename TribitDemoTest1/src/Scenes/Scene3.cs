/*
 * Shows one recipe-driven dynamic cube with a light and runs a fixed timeline in real seconds. The
 * timeline is a fly-in, a hold, then a rising swoop while the target plunges and the background
 * fades to white, and finally Finished is set. The recipe is public so that Program can overwrite
 * its R, G and B from the keyboard while the scene runs.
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
    public class Scene3 : Scene
    {
        public Recipe MuhRecipe { get; set; }

        #region Nodes

        INode floor1;
        INode floor2;

        INode sphere1;
        INode sphere2;
        INode sphere3;
        INode sphere4;
        INode sphere5;

        INode map1;

        Light light1;

        #endregion Nodes

        public override void Initialize()
        {
            Background = Color.Black;

            // Camera
            Camera.SetFieldOfView(1.5655639f).SetScale(1f);


            Library.Set(LibValue.ElapsedSeconds, 0);

            this.MuhRecipe = Chef.Load("636251797789801872");

            floor1 = ObjectGenerator.DynamicCube(60, 25, 60, MuhRecipe);
            AddChild(floor1);
            floor1.Position = new Vector3(0, 0, 0);

            light1 = new Light(1f * 100);
            AddChild(light1);
        }

        public override void UpdateScene(TimeSpan elapsed)
        {
            var time = (float)elapsed.TotalSeconds * 1f + 0f;

            Library.Set(LibValue.ElapsedSeconds, time);

            if (time < 5.0)
            {
                // The camera starts 10000 out on the diagonal and closes in at 2000 per second,
                // holding at 150 from 4.925 s on.
                Camera.SetPosition(Math.Max(150, 10000 - time * 2000), 0, Math.Max(150, 10000 - time * 2000));

            }
            else


            if (time < 12.0)
            {
                Camera.SetPosition(150, 0, 150);
            }
            else if (time < 15)
            {
                float delay = time - 12;

                // value stays 0 until delay 2 (14 s), then falls along a cosine. At delay 3 it is
                // cos(0.3·π/2) − 1 ≈ −0.11, which puts the target at about −2180.
                float value = ((float)Math.Cos(Math.Min(1, Math.Max(0, (delay - 2) * 0.3f)) * Math.PI / 2d) - 1);

                // X and Z close in by 10 per second, while the height follows tan(sin(delay)) ×
                // 300 × delay.
                Camera.SetPosition(150 - delay * 10, (float)Math.Tan(Math.Sin(delay * 1)) * 300 * delay, 150 - delay * 10);
                Camera.SetTarget(0, value * 20000, 0);



                // The white fade begins at 14.7 s; before that fadeTime is negative and is handed
                // to SafeFromArgb as a negative value.
                float fadeTime = time - 12 - (1 + 2f - (0.3f));
                // At 1500 per second the channels go from 0 to 255 in 0.17 s, so the background is
                // fully white by about 14.87 s.
                Background = ColorMapper.SafeFromArgb(255, (int)Math.Min(255, fadeTime * 1500), (int)Math.Min(255, fadeTime * 1500), (int)Math.Min(255, fadeTime * 1500));
            }
            else if (time < 100)
            {
                // From 15 s on, this branch sets Finished.
                Finished = true;
            }

            Camera.Update();
        }
    }
}
