/*
 * Holds one render target: a per-pixel color grid and a depth buffer, both indexed [x, y], plus
 * the background color. Pixels start transparent with infinite depth, and SetColor keeps only the
 * nearest write per pixel. BlitNode draws a node tree into a frame by handing each voxel in it the
 * frame and all lights found in the same tree.
 */
using System.Drawing;
using System.Linq;
using System.Numerics;
using Tribit.Nodes.Dynamic;
using Tribit.World;
using Tribit.World.Nodes;

namespace Tribit.Drawing
{
    public class Frame
    {
        private Color[,] colors;
        public float[,] zBuffer;

        public readonly int Width;
        public readonly int Height;
        public Color Background { get; private set; }

        private Frame(int width, int height)
        {
            this.colors = new Color[width, height];
            this.zBuffer = new float[width, height];
            this.Width = width;
            this.Height = height;
        }

        public Frame(int width, int height, Color c) : this(width, height)
        {
            this.Background = c;
            for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                colors[x, y] = Color.Transparent;
                zBuffer[x, y] = float.PositiveInfinity;
            }
        }

        public static void BlitNode(Frame frame, INode nodeToBlit)
        {
            // Lights are gathered before drawing so every voxel sees all of them regardless of
            // where it sits in the flattened list.
            var allNodes = nodeToBlit.AsFlatList();
            var lights = allNodes.Select(n => n as Light).Where(n => n != null).ToList();
            foreach (var node in allNodes)
            {
                var voxel = node as Voxel;
                voxel?.Draw(frame, lights);
            }
        }

        struct NodeAndPos
        {
            public INode Node { get; set; }
            public Vector3 Position { get; set; }
            public NodeAndPos(INode node, Vector3 position)
            {
                Node = node;
                Position = position;
            }
        }

        public Color this[int x, int y] => colors[x, y];

        /// <summary>
        /// A write wins only with a strictly smaller z, so of two writes at equal depth the first
        /// is kept.
        /// </summary>
        public void SetColor(int x, int y, Color c, float z)
        {
            // We want to prevent overwriting closer values later.
            if (zBuffer[x, y] > z)
            {
                zBuffer[x, y] = z;
                colors[x, y] = c;
            }
        }
    }
}
