/*
 * A node that adds only a Power value; Voxel.Draw brightens each voxel lying within Power units of
 * the light's world position.
 */
using System.Numerics;
using Tribit.Drawing;

namespace Tribit.World.Nodes
{
    public class Light : Node
    {
        public float Power { get; set; }
        public Light(float power)
        {
            this.Power = power;
        }
        
    }
}
