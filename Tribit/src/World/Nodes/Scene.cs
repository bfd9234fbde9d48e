/*
 * A root node that runs per-frame scene logic in UpdateScene before the normal transform pass, and
 * carries a camera, background colour, shader and finished flag.
 */
using System;
using Tribit.Drawing;

namespace Tribit.World.Nodes
{
    public abstract class Scene : Node
    {
        public Camera Camera { get; private set; } = new Camera();
        public abstract void UpdateScene(TimeSpan elapsed);
        public Scene()
        {
            // Initialize runs from the base constructor, before any derived constructor body, so
            // an override must not rely on anything set there.
            Initialize();
        }



        public abstract void Initialize();
        public System.Drawing.Color Background { get; set; }

        public override void Update(Camera cam, TimeSpan elapsed)
        {
            // Scene logic runs first, so moves made this frame show up in the matrices that
            // base.Update computes.
            UpdateScene(elapsed);
            base.Update(cam, elapsed);
        }

        public bool Finished { get; set; }
        public IShader Shader { get; protected set; }
    }
}
