/*
 * Lays out three parallel recipe-driven bars 40 apart along Z, each with its own light. The camera
 * goes through a fly-in, a long hold and a final move with a fade to black, all on a clock that
 * runs 3.69 times faster than real time. Finished is set once the clock passes 106.28, about 28 s
 * in.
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
    public class Scene5 : Scene
    {
        public Recipe MuhRecipe { get; set; }

        #region Nodes

        INode road1;
        INode road2;
        INode road3;

        #endregion

        public override void Initialize()
        {
            Background = Color.White;

            // Camera
            Camera.SetFieldOfView(1.5655639f).SetScale(1f);


            Library.Set(LibValue.ElapsedSeconds, 0);

            road1 = ObjectGenerator.DynamicCube(60, 4, 4, Chef.Load("636251795867596969b"));
            road1.AddChild(new Light(1f * 50));
            AddChild(road1);

            road2 = ObjectGenerator.DynamicCube(60, 4, 4, Chef.Load("636251795867596969b"));
            road2.Position = new Vector3(0, 0, -40);
            road2.AddChild(new Light(1f*50));
            AddChild(road2);

            road3 = ObjectGenerator.DynamicCube(60, 4, 4, Chef.Load("636251795867596969b"));
            road3.Position = new Vector3(0, 0, 40);
            road3.AddChild(new Light(1f * 50));
            AddChild(road3);
        }

        public override void UpdateScene(TimeSpan elapsed)
        {
            // time = 3.69 × elapsed + 3.075, so the scene starts at 3.075, and the fly-in below
            // lasts only about half a second.
            var time = (float)elapsed.TotalSeconds * 3f + 2.5f;
            time *= 1.23f;

            // The offset of 200 moves ElapsedSeconds well away from the range the other scenes use.
            Library.Set(LibValue.ElapsedSeconds, time + 200);

            // The field of view wobbles between 1.1 and 1.5.
            float visionFieldWobble = (float)Math.Sin(time) / 5 + 1.3f;


            if (time < 5.0)
            {
                Camera.SetPosition(Math.Max(150, 10000 - time * 2000), 0, Math.Max(150, 10000 - time * 2000));

            }
            else if (time < 58.2f)
            {
                Camera.SetPosition(0, 0, -50);
            }
            else if (time < 106.28f)
            {
                float value = time - 58.2f;
                // After 58.2 the camera slides to X = −150 over 15 units, rises 5 per unit after
                // 73, and moves forward 20 per unit after 87.
                Camera.SetPosition(-Math.Min(value, 15) * 10, Math.Max(0, time - 73f) * 5, -50 + Math.Max(0, time - 87f) * 20);
                visionFieldWobble -= Math.Max(0, time - 100f) * 0.5f;


                float delay = time - 100.28f;
                // The background darkens by 50 per unit after 100.28 and reaches 0 at 105.38.
                Background = ColorMapper.SafeFromArgb(255, 255 - (int)Math.Max(0, (delay) * 50), 255 - (int)Math.Max(0, (delay) * 50), 255 - (int)Math.Max(0, (delay) * 50));
            }
            else
            {
                Finished = true;
            }


            Camera.SetFieldOfView(visionFieldWobble);
            Camera.Update();
        }
    }
}
