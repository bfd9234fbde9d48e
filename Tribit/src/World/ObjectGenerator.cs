/*
 * Builds voxel models as a plain Node with one child per voxel. Integer grid points around the
 * origin are scanned, and those on a box surface, a spherical shell or a cylindrical tube are
 * kept. The static variants create Voxel children with a fixed or position-derived colour. The
 * Dynamic variants create DynamicVoxel children, each handed the same Recipe object. Positions are
 * local to the returned node and centred on its origin, so moving that node moves the whole shape.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World.Nodes;

namespace Tribit.World
{
    public static class ObjectGenerator
    {
        /// <summary>
        /// Builds a hollow box. Extents come from integer halves, so odd sizes are exact (width 3
        /// spans −1..1) while even sizes grow by one (width 4 spans −2..2, five voxels). A 3×3×3
        /// cube has 26 voxels.
        /// </summary>
        public static Node Cube(int width, int height, int depth, System.Drawing.Color color)
        {
            Node model = new Node();
            int widthDiv = (width / 2);
            int heightDiv = (height / 2);
            int depthDiv = (depth / 2);
            for (float x = -widthDiv; x <= widthDiv; x++)
            {
                for (float y = -heightDiv; y <= heightDiv; y++)
                {
                    for (float z = -depthDiv; z <= depthDiv; z++)
                    {
                        // A point is kept when any coordinate sits on its limit; interior points
                        // fail every test.
                        if (x == -widthDiv || x == widthDiv || y == -heightDiv || y == heightDiv || z == -depthDiv || z == depthDiv)
                        {

                            Vector3 position = new Vector3(x, y, z);
                            Voxel c = new Voxel
                            {
                                Color = color,
                                Position = position
                            };
                            model.AddChild(c);
                        }
                    }
                }
            }
            return model;
        }
        /// <summary>
        /// Builds a shell of thickness 3, from distance radius − 3 to radius; for radius 3 or less
        /// the lower bound is at most 0, which gives a solid ball.
        /// </summary>
        public static Node Sphere(int radius)
        {
            Node model = new Node();
            int radiusTimes2 = radius * 2;
            for (int x = -radius; x <= radius; x++)
            {
                for (int y = -radius; y <= radius; y++)
                {
                    for (int z = -radius; z <= radius; z++)
                    {
                        Vector3 position = new Vector3(x, y, z);
                        float length = position.Length();
                        if (length <= radius && length >= (radius - 3))
                        {
                            int r = 0;
                            int g = 0;
                            int b = 0;
                            // Each channel tracks one coordinate: x/(2·radius)·255 spans about
                            // −127 to 127, and adding 100 gives about −27 to 227. For radius 10,
                            // point (10,0,0) gets red 227 and green and blue 100, and the values
                            // go to ColorMapper.SafeFromArgb.
                            r = (int)(((double)x / radiusTimes2) * 255);
                            g = (int)(((double)y / radiusTimes2) * 255);
                            b = (int)(((double)z / radiusTimes2) * 255);
                            r += 100;
                            g += 100;
                            b += 100;
                            System.Drawing.Color testColor = ColorMapper.SafeFromArgb(255, r, g, b);
                            Voxel c = new Voxel
                            {
                                Color = testColor,
                                Position = position
                            };
                            model.AddChild(c);
                        }
                    }
                }
            }
            return model;
        }
        /// <summary>
        /// The same shell as the coloured Sphere, but every voxel gets the one given colour.
        /// </summary>
        public static Node Sphere(int radius, System.Drawing.Color color)
        {
            Node model = new Node();
            for (int x = -radius; x <= radius; x++)
            {
                for (int y = -radius; y <= radius; y++)
                {
                    for (int z = -radius; z <= radius; z++)
                    {
                        Vector3 position = new Vector3(x, y, z);
                        float length = position.Length();
                        if (length <= radius && length >= (radius - 3))
                        {
                            Voxel c = new Voxel
                            {
                                Color = color,
                                Position = position
                            };
                            model.AddChild(c);
                        }
                    }
                }
            }
            return model;
        }
        /// <summary>
        /// Builds a tube along Y. The ring test uses only x and z (y forced to 0) with thickness 1,
        /// repeated for each layer y from −length/2 to length/2, so lengths 4 and 5 both give five
        /// layers.
        /// </summary>
        public static Node Cylinder(int length, int radius, System.Drawing.Color color)
        {
            Node model = new Node();
            for (int x = -radius; x <= radius; x++)
            {
                for (int y = -length / 2; y <= length / 2; y++)
                {
                    for (int z = -radius; z <= radius; z++)
                    {
                        Vector3 position = new Vector3(x, 0, z);
                        float length2 = position.Length();
                        if (length2 <= radius && length2 >= (radius - 1))
                        {
                            Voxel c = new Voxel
                            {
                                Color = color,
                                Position = new Vector3(x, y, z)
                            };
                            model.AddChild(c);
                        }
                    }
                }
            }
            return model;
        }
        public static INode Bake(this INode baseNode, Light light)
        {
            return baseNode;
        }
        private static IEnumerable<Vector3> GetPointLine(Vector3 from, Vector3 to)
        {
            Vector3 point = from - to;
            int pointNum = (int)point.Length();
            var intervalX = point.X / (pointNum + 1);
            var intervalY = point.Y / (pointNum + 1);
            var intervalZ = point.Z / (pointNum + 1);

            for (int i = 1; i <= pointNum; i++)
            {
                yield return new Vector3(from.X + intervalX * i, from.Y + intervalY * i, from.Z + intervalZ * i);
            }
        }

        /// <summary>
        /// The shell here is one unit thick (radius − 1 to radius), thinner than the static
        /// Sphere's, and every voxel receives the same recipe object.
        /// </summary>
        public static Node DynamicSphere(int radius, Recipe recipe)
        {
            Node model = new Node();
            for (int x = -radius; x <= radius; x++)
            {
                for (int y = -radius; y <= radius; y++)
                {
                    for (int z = -radius; z <= radius; z++)
                    {
                        Vector3 position = new Vector3(x, y, z);
                        float length = position.Length();
                        if (length <= radius && length >= (radius - 1))
                        {
                            DynamicVoxel c = new DynamicVoxel(recipe)
                            {
                                Position = new Vector3(x, y, z)
                            };
                            model.AddChild(c);
                        }
                    }
                }
            }
            return model;
        }
        /// <summary>
        /// Uses the same hollow-box selection as Cube, with DynamicVoxel children.
        /// </summary>
        public static Node DynamicCube(int width, int height, int depth, Recipe recipe)
        {
            Node model = new Node();
            int widthDiv = (width / 2);
            int heightDiv = (height / 2);
            int depthDiv = (depth / 2);
            for (float x = -widthDiv; x <= widthDiv; x++)
            {
                for (float y = -heightDiv; y <= heightDiv; y++)
                {
                    for (float z = -depthDiv; z <= depthDiv; z++)
                    {
                        if (x == -widthDiv || x == widthDiv || y == -heightDiv || y == heightDiv || z == -depthDiv || z == depthDiv)
                        {

                            DynamicVoxel c = new DynamicVoxel(recipe)
                            {
                                Position = new Vector3(x, y, z)
                            };
                            model.AddChild(c);
                        }
                    }
                }
            }
            return model;
        }
        /// <summary>
        /// Uses the same tube selection as Cylinder, with DynamicVoxel children.
        /// </summary>
        public static Node DynamicCylinder(int length, int radius, Recipe recipe)
        {
            Node model = new Node();
            for (int x = -radius; x <= radius; x++)
            {
                for (int y = -length / 2; y <= length / 2; y++)
                {
                    for (int z = -radius; z <= radius; z++)
                    {
                        Vector3 position = new Vector3(x, 0, z);
                        float length2 = position.Length();
                        if (length2 <= radius && length2 >= (radius - 1))
                        {
                            DynamicVoxel c = new DynamicVoxel(recipe)
                            {
                                Position = new Vector3(x, y, z)
                            };
                            model.AddChild(c);
                        }
                    }
                }
            }
            return model;
        }
    }
}
