/*
 * Tests for recipes, which are trees of charms that compute colour channels. They cover JSON
 * parsing with a restricted set of types, values from the static Library, charm arithmetic, how
 * Cook turns channels into a colour, random recipes from Chef and their JSON round trip, and
 * loading from the Recipes folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;
using Tribit.Nodes.Dynamic;
using Tribit.World.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tribit.Tests
{
    public class RecipeTests
    {
        /// <summary>
        /// T opens a Json.NET type tag for a type in Tribit.Nodes.Dynamic; Val0 is a constant charm
        /// of 0.
        /// </summary>
        const string T = "\"$type\":\"Tribit.Nodes.Dynamic.";
        const string Val0 = "{" + T + "ValCharm, Tribit\",\"A\":0.0}";

        [Fact]
        public void ParsedRecipeCooksColourThatFollowsSceneTime()
        {
            var json = "{" + T + "Recipe, Tribit\",\"R\":{" + T + "ElapsedCharm, Tribit\",\"Key\":2},\"G\":" + Val0 + ",\"B\":" + Val0 + "}";
            var recipe = Chef.ParseJson(json);
            var node = new Node { Position = new Vector3(1, 2, 3) };

            // R follows the elapsed time: 0.5 s cooks to 102 and 1 s to 204, which is double.
            Library.Set(LibValue.ElapsedSeconds, 0.5);
            var early = recipe.Cook(node);
            Library.Set(LibValue.ElapsedSeconds, 1);
            var late = recipe.Cook(node);

            Assert.Equal(102, early.R);
            Assert.Equal(204, late.R);
        }

        [Fact]
        public void CharmOperatorsEvaluateOnPositionAndDivisionByZeroGivesZero()
        {
            var node = new Node { Position = new Vector3(3, 4, 5) };
            // (3 + 2) · 4 / (5 - 1) = 20 / 4 = 5.
            Charm formula = (new XPosCharm() + new ValCharm(2)) * new YPosCharm() / (new ZPosCharm() - new ValCharm(1));
            Assert.Equal(5, formula.GetValue(node));
            // Dividing 1 by 3 - 3 gives 0 rather than infinity or an exception.
            Assert.Equal(0, (new ValCharm(1) / (new XPosCharm() - new ValCharm(3))).GetValue(node));
        }

        [Fact]
        public void LibraryGetOfAKeyNeverSetThrows()
        {
            // This relies on no other test setting Param1, because Library is static.
            Assert.Throws<KeyNotFoundException>(() => Library.Get(LibValue.Param1));
        }

        [Fact]
        public void CookMixesChannelsInOrderAndTakesAlphaFromTheirSum()
        {
            var node = new Node();
            // Inputs 1, 0.5 and 0 cook to A 255, R 216, G 123 and B 34. A zero blue input still
            // gives B 34, so each channel is not mapped on its own.
            var bright = new Recipe(new ValCharm(1), new ValCharm(0.5), new ValCharm(0)).Cook(node);
            Assert.Equal((255, 216, 123, 34), (bright.A, bright.R, bright.G, bright.B));
            // Small inputs of 0.01 each give a low alpha of 7 and channels of 2.
            var dark = new Recipe(new ValCharm(0.01), new ValCharm(0.01), new ValCharm(0.01)).Cook(node);
            Assert.Equal((7, 2, 2, 2), (dark.A, dark.R, dark.G, dark.B));
        }

        [Fact]
        public void RecipesFromDogItCookAndRoundTripThroughJson()
        {
            var node = new Node { Position = new Vector3(7, -3, 11) };
            // Any generated charm that reads elapsed time finds a value here.
            Library.Set(LibValue.ElapsedSeconds, 1.3);
            var chef = new Chef();
            for (int i = 0; i < 20; i++)
            {
                var recipe = chef.DogIt();
                // Over 20 random recipes, the original and its parsed JSON must cook to the same
                // colour at the same node and time.
                Assert.Equal(recipe.Cook(node), Chef.ParseJson(recipe.ToJson()).Cook(node));
            }
        }

        [Theory]
        [InlineData("{\"$type\":\"System.IO.FileInfo, mscorlib\",\"R\":null}")]
        [InlineData("{" + T + "Recipe, Tribit\",\"R\":{" + T + "SinCharm, Tribit\",\"A\":{\"$type\":\"System.Diagnostics.Process, System\"}}}")]
        public void ParseJsonRefusesTypesOutsideTheRecipe(string json)
        {
            Assert.Throws<JsonSerializationException>(() => Chef.ParseJson(json));
        }

        [Fact]
        public void LoadReadsFromTheRecipeFolderAndRefusesNamesLeavingIt()
        {
            // A unique temporary folder with a Recipes subfolder; Load resolves names against the
            // current directory.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Recipes"));
            File.WriteAllText(Path.Combine(folder, "Recipes", "a.rcp"), new Recipe(new ValCharm(1), new ValCharm(1), new ValCharm(1)).ToJson());
            var before = Directory.GetCurrentDirectory();
            try
            {
                Directory.SetCurrentDirectory(folder);
                Assert.Equal(255, Chef.Load("a").Cook(new Node()).B);
                // A name that climbs out of the Recipes folder is refused with ArgumentException.
                Assert.Throws<ArgumentException>(() => Chef.Load("../x"));
            }
            finally
            {
                // The old directory is restored before the folder is deleted, so the folder is no
                // longer the current directory when it is removed.
                Directory.SetCurrentDirectory(before);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FumbleThrowsWhenNoGeneratableConstructorTakesTheArguments()
        {
            // Assert.Throws matches the exact type, so Fumble must throw a plain Exception here.
            Assert.Throws<Exception>(() => new Chef().Fumble("text"));
        }
    }
}
