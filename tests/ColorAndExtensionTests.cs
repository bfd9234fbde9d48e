/*
 * Unit tests for the colour helpers and small extension methods: console dithering of base colours
 * and their blends, channel clamping, weighted blending, ordered grouping, integer clamping and
 * the pre-order flattening of a node tree. ColorMapper.Initialize is called before any dithered
 * lookup.
 */
using System;
using System.Drawing;
using System.Linq;
using Tribit.Drawing;
using Tribit.World.Nodes;
using Xunit;

namespace Tribit.Tests
{
    public class ColorAndExtensionTests
    {
        [Fact]
        public void BaseColoursMapToBlankCellsAndMixesToShadesOfTheirTwoColours()
        {
            ColorMapper.Initialize();
            Color blue = Color.FromArgb(0, 0, 255), white = Color.FromArgb(255, 255, 255);
            var plain = ColorMapper.GetDitheredConsolePixel(blue);
            Assert.Equal((' ', ConsoleColor.Blue), (plain.Character, plain.Background));
            // An even mix of blue and white maps to the medium shade, with the first colour as
            // background and the second as foreground.
            var half = ColorMapper.GetDitheredConsolePixel(ColorMapper.GetAverage(blue, white));
            Assert.Equal(('▒', ConsoleColor.Blue, ConsoleColor.White), (half.Character, half.Background, half.Foreground));
            // At weight 1/3 the same pair maps to the lighter shade ░ instead of ▒, so the
            // character tracks how far the mix leans toward white.
            var third = ColorMapper.GetDitheredConsolePixel(ColorMapper.GetAverage(blue, white, 1f / 3));
            Assert.Equal(('░', ConsoleColor.Blue, ConsoleColor.White), (third.Character, third.Background, third.Foreground));
        }

        [Fact]
        public void SafeFromArgbClampsAndBlendMixesByAmountKeepingItsOwnAlpha()
        {
            // The first argument is alpha, and each channel is clamped into 0..255: 300 becomes
            // 255, -5 becomes 0 and 999 becomes 255.
            Assert.Equal(Color.FromArgb(255, 0, 128, 255), ColorMapper.SafeFromArgb(300, -5, 128, 999));
            // Amount 0.25 weights the receiver: R = 0.25·200 + 0.75·0 = 50 and B = 0.25·0 +
            // 0.75·100 = 75, while alpha stays at the receiver's 100.
            var blended = Color.FromArgb(100, 200, 0, 0).Blend(Color.FromArgb(255, 0, 0, 100), 0.25);
            Assert.Equal(Color.FromArgb(100, 50, 0, 75), blended);
        }

        [Fact]
        public void SplitIntoGroupsKeepsOrderInAtMostGroupCountGroups()
        {
            // Ten items in three groups come out as 3, 4 and 3, with the extra item in the middle
            // group and the order kept.
            var groups = Enumerable.Range(1, 10).SplitIntoGroups(3);
            Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6, 7 }, new[] { 8, 9, 10 } }, groups.Select(g => g.ToArray()));
            // Asking for more groups than items gives one group per item, never an empty group.
            Assert.Equal(2, new[] { 1, 2 }.SplitIntoGroups(5).Length);
            Assert.Empty(new int[0].SplitIntoGroups(3));
        }

        [Fact]
        public void ClampKeepsValuesInsideTheRange()
        {
            // Both bounds are inclusive: -1 rises to 0, 2 is kept and 5 drops to 3.
            Assert.Equal((0, 2, 3), ((-1).Clamp(0, 3), 2.Clamp(0, 3), 5.Clamp(0, 3)));
        }

        [Fact]
        public void AsFlatListListsTheTreeInPreOrder()
        {
            Node root = new Node(), a = new Node(), a1 = new Node(), b = new Node();
            root.AddChild(a);
            a.AddChild(a1);
            root.AddChild(b);
            // Pre-order means each parent comes before its children and a whole subtree before the
            // next sibling, so a1 comes between a and b.
            Assert.Equal(new INode[] { root, a, a1, b }, root.AsFlatList());
        }
    }
}
