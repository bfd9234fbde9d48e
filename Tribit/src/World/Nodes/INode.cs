/*
 * A node in a scene tree: parent and children links, local position, rotation and matrix, a
 * per-frame Update with the camera, and slots for computed world and camera positions.
 */
using System.Collections.Generic;
using System.Numerics;
using Tribit.Drawing;

namespace Tribit.World.Nodes
{
	public interface INode
    {
        INode Parent { get; set; }
        void AddChild(INode node);

        Vector3 Position { get; set; }
        Vector3 Rotation { get; set; }
        Matrix4x4 Matrix { get; }

        IEnumerable<INode> Children { get; }

        void Update(Camera camera, System.TimeSpan elapsed);

        Matrix4x4 CalculatedMatrix { get; set; }
        Vector3 WorldCalculatedPosition { get; set; }
        Vector3 CameraCalculatedPosition { get; set; }
    }
}
