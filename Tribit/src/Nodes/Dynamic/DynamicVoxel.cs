/*
 * A voxel whose color is recomputed from its Recipe on every Update; the base voxel update runs
 * only when the cooked alpha exceeds 10.
 */
using System;
using System.Drawing;
using System.Numerics;
using Newtonsoft.Json;
using Tribit.Drawing;
using Tribit.World.Nodes;

namespace Tribit.Nodes.Dynamic
{
    public class DynamicVoxel : Voxel
    {
        private Recipe recipe;

        public DynamicVoxel(Recipe recipe) => this.recipe = recipe;

        public override void Update(Camera cam, TimeSpan elapsed)
        {
            this.Color = recipe.Cook(this);

            if (Color.A > 10)
                base.Update(cam, elapsed);
        }
    }
}
