/*
 * Tests for ObjectGenerator shapes and their dynamic variants, and for VoxelImporter reading .vox
 * files. WriteModel writes a small model to a temporary file. The loads check centring, palette
 * colours, the fallback when no palette is present, and recipes read from a file next to the
 * model.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World;
using Tribit.World.Nodes;
using Xunit;

namespace Tribit.Tests
{
    public class ShapeAndImportTests
    {
        [Fact]
        public void CubeIsAHollowBox()
        {
            // Cube(4, 2, 2) spans 5x3x3 inclusive positions, 45 in total, minus the 3 interior
            // cells, the origin among them.
            var cube = ObjectGenerator.Cube(4, 2, 2, Color.Red).Children.Cast<Voxel>().ToList();
            Assert.Equal(5 * 3 * 3 - 3, cube.Count);
            Assert.DoesNotContain(cube, v => v.Position == Vector3.Zero);
            Assert.All(cube, v => Assert.Equal(Color.Red, v.Color));
        }

        [Fact]
        public void SphereIsAShellOfThicknessThreeColouredByPosition()
        {
            var sphere = ObjectGenerator.Sphere(5).Children.Cast<Voxel>().ToList();
            // Every voxel lies between radius 2 and 5, a shell 3 thick.
            Assert.All(sphere, v => Assert.InRange(v.Position.Length(), 2, 5));
            Assert.Contains(sphere, v => v.Position == new Vector3(0, 0, 3));
            Assert.Equal(Color.FromArgb(227, 100, 100), sphere.Single(v => v.Position == new Vector3(5, 0, 0)).Color);
            Assert.Equal(Color.FromArgb(100, 0, 100), sphere.Single(v => v.Position == new Vector3(0, -5, 0)).Color);
        }

        [Fact]
        public void CylinderIsARingRepeatedAlongY()
        {
            var cylinder = ObjectGenerator.Cylinder(4, 3, Color.Red).Children.ToList();
            // Each voxel is 2 to 3 from the Y axis in the XZ plane.
            Assert.All(cylinder, v => Assert.InRange(new Vector2(v.Position.X, v.Position.Z).Length(), 2, 3));
            var rings = cylinder.GroupBy(v => v.Position.Y).ToList();
            // A height of 4 gives five rings, at y = -2 through 2 inclusive, each with the same
            // number of voxels.
            Assert.Equal(new float[] { -2, -1, 0, 1, 2 }, rings.Select(r => r.Key));
            Assert.All(rings, r => Assert.Equal(rings[0].Count(), r.Count()));
        }

        [Fact]
        public void DynamicShapesHoldVoxelsSharingTheOneRecipe()
        {
            var recipe = new Recipe(new ValCharm(1), new ValCharm(1), new ValCharm(1));
            var shapes = new[] { ObjectGenerator.DynamicCube(4, 2, 2, recipe), ObjectGenerator.DynamicSphere(5, recipe), ObjectGenerator.DynamicCylinder(4, 3, recipe) };
            Assert.Equal(ObjectGenerator.Cube(4, 2, 2, Color.Red).Children.Count(), shapes[0].Children.Count());
            // The dynamic sphere's shell is narrower, 4 to 5.
            Assert.All(shapes[1].Children, v => Assert.InRange(v.Position.Length(), 4, 5));
            Assert.Equal(ObjectGenerator.Cylinder(4, 3, Color.Red).Children.Count(), shapes[2].Children.Count());

            // Changing the recipe after the shapes are built shows up in every voxel, so they all
            // refer to this one recipe object.
            recipe.G = new ValCharm(0);
            var camera = new Camera();
            foreach (var shape in shapes)
            {
                shape.Update(camera, TimeSpan.Zero);
                Assert.All(shape.Children, v => Assert.Equal(Color.FromArgb(255, 229, 48, 231), ((DynamicVoxel)v).Color));
            }
        }

        /// <summary>A 4x4x2 model: SIZE, a chunk the importer does not know, two voxels, and a palette of red then green unless left out.</summary>
        static string WriteModel(bool withPalette = true)
        {
            // The returned name has no extension; the loaders add .vox and .rcp themselves.
            var name = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (var writer = new BinaryWriter(File.Create(name + ".vox")))
            {
                // Each chunk is a four-byte id, its content size, a child size of 0 and the
                // content; BinaryWriter writes the int32 values little-endian.
                Action<string, byte[]> chunk = (id, data) =>
                {
                    writer.Write(Encoding.ASCII.GetBytes(id));
                    writer.Write(data.Length);
                    writer.Write(0);
                    writer.Write(data);
                };
                // File header followed by version 150.
                writer.Write(Encoding.ASCII.GetBytes("VOX "));
                writer.Write(150);
                chunk("MAIN", new byte[0]);
                // Size 4 x 4 x 2 as three int32 values.
                chunk("SIZE", new byte[] { 4, 0, 0, 0, 4, 0, 0, 0, 2, 0, 0, 0 });
                // A chunk the importer does not know, which it must skip by its size.
                chunk("nTRN", new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
                // A count of two, then x, y, z and a colour index for each voxel: (0,0,0) with
                // index 1 and (3,2,1) with index 2.
                chunk("XYZI", new byte[] { 2, 0, 0, 0, 0, 0, 0, 1, 3, 2, 1, 2 });
                var palette = new byte[1024];
                // Palette entry 0 is red and entry 1 is green, each opaque.
                palette[0] = palette[3] = palette[5] = palette[7] = 255;
                if (withPalette) chunk("RGBA", palette);
            }
            return name;
        }

        [Fact]
        public void LoadModelCentresVoxelsBySizeAndColoursThemFromThePalette()
        {
            var name = WriteModel();
            var voxels = VoxelImporter.LoadModel(name).Children.Cast<Voxel>().ToList();
            File.Delete(name + ".vox");
            // (0,0,0) becomes (-2,1,-2) and (3,2,1) becomes (1,0,0): x is shifted by half the x
            // size, the file's y lands on Z and its z on Y reversed. Indices 1 and 2 pick palette
            // entries 0 and 1.
            Assert.Equal(new[] { new Vector3(-2, 1, -2), new Vector3(1, 0, 0) }, voxels.Select(v => v.Position));
            Assert.Equal(new[] { Color.FromArgb(255, 255, 0, 0), Color.FromArgb(255, 0, 255, 0) }, voxels.Select(v => v.Color));

            name = WriteModel(withPalette: false);
            voxels = VoxelImporter.LoadModel(name).Children.Cast<Voxel>().ToList();
            File.Delete(name + ".vox");
            // Without a palette chunk, indices 1 and 2 fall back to white and to (255, 255, 204).
            Assert.Equal(new[] { Color.FromArgb(255, 255, 255, 255), Color.FromArgb(255, 255, 255, 204) }, voxels.Select(v => v.Color));
        }

        [Fact]
        public void ModelsTakeTheRecipeBesideThemOrARandomOne()
        {
            var name = WriteModel();
            // A recipe saved next to the model under the same base name.
            File.WriteAllText(name + ".rcp", new Recipe(new ValCharm(1), new ValCharm(0), new ValCharm(0)).ToJson());
            var withRecipe = VoxelImporter.LoadModel(name);
            var random = VoxelImporter.LoadModelRandomRecipe(name);
            // Both files are deleted before Update, so loading has already read everything it
            // needs.
            File.Delete(name + ".vox");
            File.Delete(name + ".rcp");
            withRecipe.Update(new Camera(), TimeSpan.Zero);
            // A recipe of (1, 0, 0) colours every voxel (246, 204, 20, 22).
            Assert.All(withRecipe.Children, v => Assert.Equal(Color.FromArgb(246, 204, 20, 22), ((DynamicVoxel)v).Color));
            Assert.All(random.Children, v => Assert.IsType<DynamicVoxel>(v));
            Assert.Equal(2, random.Children.Count());
        }
    }
}
