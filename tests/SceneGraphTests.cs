/*
 * Tests for the scene graph: a parent's transform passed on to its children within one update,
 * voxels blitted into a frame with a depth test and distance-based light, and dynamic voxels
 * coloured by their recipe. The helpers build a camera that has had one Update, run a zero-time
 * update on a tree, then blit it onto a black 160x60 frame.
 */
using System;
using System.Drawing;
using System.Numerics;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World.Nodes;
using Xunit;

namespace Tribit.Tests
{
    public class SceneGraphTests
    {
        static Camera NewCamera()
        {
            var camera = new Camera();
            camera.Update();
            return camera;
        }

        static void Update(INode node) => node.Update(NewCamera(), TimeSpan.Zero);

        [Fact]
        public void ChildFollowsItsParentsTranslationAndRotationInTheSameUpdate()
        {
            var parent = new Node { Position = new Vector3(10, 0, 0), Rotation = new Vector3(0, 0, (float)Math.PI / 2) };
            var child = new Node { Position = new Vector3(1, 0, 0) };
            parent.AddChild(child);
            // The π/2 turn about Z turns the child's x offset into y, and it is applied twice (0,
            // 2, 0) before being added to the parent's 10.
            Update(parent);
            // The child's own translation is in its matrix and applied to its Position again.
            AssertNear(new Vector3(10, 2, 0), child.WorldCalculatedPosition);

            parent.Position = new Vector3(20, 0, 0);
            // The child picks up the parent's new position in the same update pass.
            Update(parent);
            AssertNear(new Vector3(20, 2, 0), child.WorldCalculatedPosition);
        }

        static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).Length() < 1e-4, $"{actual} is not {expected}");

        static Frame Blit(Voxel voxel, Light light = null)
        {
            var root = new Node();
            root.AddChild(voxel);
            if (light != null) root.AddChild(light);
            Update(root);
            var frame = new Frame(160, 60, Color.Black);
            Frame.BlitNode(frame, root);
            return frame;
        }

        [Fact]
        public void BlitNodeDrawsAVoxelAtTheCameraTargetInTheMiddleTintedByLightDistance()
        {
            // A voxel at the origin lands in the centre cell (80, 30); unlit, full red is drawn as
            // 92, and the corners stay transparent.
            var unlit = Blit(new Voxel { Color = Color.FromArgb(255, 0, 0) });
            Assert.Equal(Color.FromArgb(255, 92, 0, 0), unlit[80, 30]);
            Assert.Equal(0, unlit[0, 0].A);
            // Adding Light(30) raises the same cell's red to 231.
            var lit = Blit(new Voxel { Color = Color.FromArgb(255, 0, 0) }, new Light(30));
            Assert.Equal(231, lit[80, 30].R);
        }

        [Fact]
        public void BlitNodeDrawsNothingForAVoxelNearerThanTheNearPlane()
        {
            // At z = -4.98 the voxel sits nearer than the near plane, so every cell stays
            // transparent.
            var frame = Blit(new Voxel { Position = new Vector3(0, 0, -4.98f) });
            for (int x = 0; x < frame.Width; x++)
                for (int y = 0; y < frame.Height; y++)
                    Assert.Equal(0, frame[x, y].A);
        }

        [Fact]
        public void SetColorKeepsTheNearerDepth()
        {
            var frame = new Frame(1, 1, Color.Black);
            // Depth 7 is behind 5, and an equal depth of 5 does not replace either; only the
            // nearer depth 1 overwrites.
            frame.SetColor(0, 0, Color.Red, 5);
            frame.SetColor(0, 0, Color.Blue, 7);
            frame.SetColor(0, 0, Color.Green, 5);
            Assert.Equal(Color.Red, frame[0, 0]);
            frame.SetColor(0, 0, Color.Blue, 1);
            Assert.Equal(Color.Blue, frame[0, 0]);
        }

        [Fact]
        public void DynamicVoxelTakesItsColourFromItsRecipeAndSkipsTransformsWhenNearlyBlack()
        {
            // R comes from the x position; at x = 1 the voxel's colour must equal what the recipe
            // cooks for it.
            var recipe = new Recipe(new XPosCharm(), new ValCharm(0), new ValCharm(0));
            var voxel = new DynamicVoxel(recipe) { Position = new Vector3(1, 0, 0) };
            Update(voxel);
            Assert.Equal(recipe.Cook(voxel), voxel.Color);
            Assert.NotEqual(Vector3.Zero, voxel.CameraCalculatedPosition);

            // At x = 0.01 the colour is only R 2, so the transforms are skipped and
            // CameraCalculatedPosition stays zero.
            var dark = new DynamicVoxel(recipe) { Position = new Vector3(0.01f, 0, 0) };
            Update(dark);
            Assert.Equal(2, dark.Color.R);
            Assert.Equal(Vector3.Zero, dark.CameraCalculatedPosition);
        }
    }
}
