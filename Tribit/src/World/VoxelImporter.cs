/*
 * Loads MagicaVoxel .vox files into a node tree. The file's chunks are read in one flat pass to
 * collect the model size, the voxel list and the palette. Each voxel then becomes a child of a new
 * root Node. With a recipe the children are DynamicVoxels driven by it, and without one they are
 * Voxels coloured from the palette. The two public loaders differ only in the recipe's source: an
 * optional name.rcp JSON file or a freshly made one.
 */
using System.Drawing;
using System.IO;
using System.Numerics;
using Tribit.Nodes.Dynamic;
using Tribit.World.Nodes;

namespace Tribit.World
{
    public static class VoxelImporter
    {
        /// <summary>
        /// name is the path without an extension; name.vox must exist, while name.rcp is optional
        /// and without it the voxels get static palette colours.
        /// </summary>
        public static INode LoadModel(string name)
        {
            var filename = $"{name}.vox";
            var recipeFile = $"{name}.rcp";
            Recipe recipe = null;
            if (File.Exists(recipeFile))
            {
                recipe = Chef.ParseJson(File.ReadAllText(recipeFile));
            }
            // FromMagica reads everything before returning, so the node tree is complete before
            // the reader and file are disposed.
            using (FileStream f = File.OpenRead(filename))
            {
                using (BinaryReader reader = new BinaryReader(f))
                {
                    return FromMagica(reader, recipe);
                }
            }
        }
        public static INode LoadModelRandomRecipe(string name)
        {
            var filename = $"{name}.vox";
            // The recipe always comes from new Chef().DogIt(); any .rcp file beside the model is
            // not read.
            Recipe recipe = new Chef().DogIt();
            using (FileStream f = File.OpenRead(filename))
            {
                using (BinaryReader reader = new BinaryReader(f))
                {
                    return FromMagica(reader, recipe);
                }
            }
        }
        /// <summary>
        /// One XYZI entry: the bytes x, y and z followed by a palette index.
        /// </summary>
        struct MagicaVoxelData
        {
            public MagicaVoxelData(BinaryReader stream, bool subsample)
            {
                // With subsample set, each coordinate is halved before it is stored, e.g. byte 9
                // becomes 4.
                x = (byte)(subsample ? (stream.ReadByte() / 2) : stream.ReadByte());
                y = (byte)(subsample ? (stream.ReadByte() / 2) : stream.ReadByte());
                z = (byte)(subsample ? (stream.ReadByte() / 2) : stream.ReadByte());
                color = stream.ReadByte();
            }

            public int x, y, z;        // coordinates
            public byte color;         // index into palette
        }

        /// <summary>
        /// The format's palette for files without an RGBA chunk, in RGBA chunk order: a 6x6x6
        /// colour cube from white to dark blue, then ramps of red, green, blue and grey.
        /// </summary>
        private static Color[] DefaultPalette()
        {
            int[] cube = { 0xff, 0xcc, 0x99, 0x66, 0x33, 0x00 };
            int[] ramp = { 0xee, 0xdd, 0xbb, 0xaa, 0x88, 0x77, 0x55, 0x44, 0x22, 0x11 };
            var palette = new Color[256];
            // i/36, i/6%6 and i%6 pick the red, green and blue levels, so i=7 takes cube[0],
            // cube[1] and cube[1].
            for (int i = 0; i < 215; i++)
            {
                palette[i] = Color.FromArgb(cube[i / 36], cube[i / 6 % 6], cube[i % 6]);
            }
            // Entries 215 to 254 hold four ten-step ramps: red, green, blue and grey.
            for (int i = 0; i < 10; i++)
            {
                palette[215 + i] = Color.FromArgb(ramp[i], 0, 0);
                palette[225 + i] = Color.FromArgb(0, ramp[i], 0);
                palette[235 + i] = Color.FromArgb(0, 0, ramp[i]);
                palette[245 + i] = Color.FromArgb(ramp[i], ramp[i], ramp[i]);
            }
            return palette;
        }

        private static INode FromMagica(BinaryReader stream, Recipe recipe = null)
        {
            bool isDynamic = recipe != null;
            INode baseNode = new Node();
            Color[] palette = DefaultPalette();
            MagicaVoxelData[] voxels = null;
            // The header is a four-character magic followed by a 32-bit version, which is read and
            // discarded.
            string fileMagic = new string(stream.ReadChars(4));
            stream.ReadInt32();

            // Any other magic returns the empty root.
            if (fileMagic == "VOX ")
            {
                int x = 0, y = 0, z = 0;
                bool downSample = false;
                // Chunks are walked as a flat sequence, each with a name, a content size and a
                // children size. Only the content is skipped, so a container chunk with no content
                // of its own is passed over and its child chunks are read next in the same loop.
                while (stream.BaseStream.Position < stream.BaseStream.Length)
                {
                    string chunkName = new string(stream.ReadChars(4));
                    int chunkSize = stream.ReadInt32();
                    stream.ReadInt32();
                    // SIZE reads three dimensions and skips the rest of its content; it must come
                    // before XYZI, because XYZI uses these dimensions for centring.
                    if (chunkName == "SIZE")
                    {
                        x = stream.ReadInt32();
                        y = stream.ReadInt32();
                        z = stream.ReadInt32();
                        stream.ReadBytes(chunkSize - 12);
                    }
                    else if (chunkName == "XYZI")
                    {
                        // A count, then four bytes per voxel, shifted by half the model size, so a
                        // 20-wide model's 0..19 becomes −10..9; downSample is never set true here.
                        voxels = new MagicaVoxelData[stream.ReadInt32()];
                        for (int i = 0; i < voxels.Length; i++)
                        {
                            voxels[i] = new MagicaVoxelData(stream, downSample);
                            voxels[i].x -= x / 2;
                            voxels[i].y -= y / 2;
                            voxels[i].z -= z / 2;
                        }
                    }
                    else if (chunkName == "RGBA")
                    {
                        // The palette is stored as r, g, b, a bytes, and FromArgb takes alpha
                        // first, hence the reordering.
                        palette = new Color[256];
                        for (int i = 0; i < 256; i++)
                        {
                            byte r = stream.ReadByte();
                            byte g = stream.ReadByte();
                            byte b = stream.ReadByte();
                            byte a = stream.ReadByte();
                            palette[i] = Color.FromArgb(a, r, g, b);
                        }
                    }
                    else
                    {
                        // Unrecognised chunks have their content skipped.
                        stream.ReadBytes(chunkSize);
                    }
                }
                // A model with no voxels returns the empty root.
                if (voxels.Length == 0) return baseNode;
                for (int i = 0; i < voxels.Length; i++)
                {
                    INode n;
                    if (isDynamic)
                    {
                        // File axes are remapped: file x stays X, file z becomes negated Y, and
                        // file y becomes Z.
                        n = new DynamicVoxel(recipe) { Position = new Vector3(voxels[i].x, -voxels[i].z, voxels[i].y) };
                    }
                    else
                    {
                        // Palette indices start at 1, hence the -1. Without an RGBA chunk the
                        // format's default palette is used.
                        n = new Voxel() { Position = new Vector3(voxels[i].x, -voxels[i].z, voxels[i].y), Color = palette[voxels[i].color - 1] };
                    }
                    baseNode.AddChild(n);
                }
                
            }
            return baseNode;
        }
    }
}
