/*
 * Forms a scene graph in which each node holds a local position and rotation and owns a list of
 * children. On Update, a node composes its local matrix with its parent's CalculatedMatrix and
 * derives world and camera-space positions. It then updates its children in parallel. A child only
 * sees a parent matrix refreshed in the same pass when the update starts from the root.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks;
using Tribit.Drawing;

namespace Tribit.World.Nodes
{
    public class Node : INode
    {
        /// <summary>
        /// Created in the constructor; AddChild is the only way to append, and Children returns
        /// this same list.
        /// </summary>
        private List<INode> children;
        public INode Parent { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public Vector3 RotationPoint { get; set; }
        public Matrix4x4 Matrix { get; private set; }
        public Matrix4x4 CalculatedMatrix { get; set; }
        public Vector3 WorldCalculatedPosition { get; set; }
        public Vector3 CameraCalculatedPosition { get; set; }
        public IEnumerable<INode> Children
        {
            get
            {
                return children;
            }
        }

        /// <summary>
        /// Sets the child's Parent so that the child's Update can compose with this node's
        /// CalculatedMatrix.
        /// </summary>
        public void AddChild(INode child)
        {
            child.Parent = this;
            children.Add(child);
        }
        public void AddChild(IEnumerable<INode> children)
        {
            foreach (INode node in children)
            {
                node.Parent = this;
                this.children.Add(node);
            }
        }
        private void UpdateMatrix()
        {
            // System.Numerics uses row vectors, so this product rotates about RotationPoint around
            // X, then Y, then Z, and translates by Position last.
            Matrix = Matrix4x4.CreateRotationX(Rotation.X, RotationPoint) * Matrix4x4.CreateRotationY(Rotation.Y, RotationPoint) * Matrix4x4.CreateRotationZ(Rotation.Z, RotationPoint) * Matrix4x4.CreateTranslation(Position);
        }

        public virtual void Update(Camera cam, System.TimeSpan elapsed)
        {
            UpdateMatrix();
            // Local first, then parent: a parent translated by (10,0,0) and a child translated by
            // (1,0,0) give the child an (11,0,0) translation; a root with no Parent uses the
            // identity.
            Matrix4x4 calculatedMatrix = Matrix * (Parent?.CalculatedMatrix ?? Matrix4x4.Identity);
            CalculatedMatrix = calculatedMatrix;
            WorldCalculatedPosition = VectorHelper.Transform(Position, calculatedMatrix);
            CameraCalculatedPosition = VectorHelper.Transform(WorldCalculatedPosition, cam.CameraAndPerspective);
            // Children update concurrently, so their Update overrides must not share mutable
            // state, and no child may be added while this enumeration runs.
            Parallel.ForEach(Children, c =>
            {
                c.Update(cam, elapsed);
            });
        }

        public Node()
        {
            Position = Vector3.Zero;
            Rotation = Vector3.Zero;
            children = new List<INode>();
        }
    }
}
