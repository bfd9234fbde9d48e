using System.Numerics;
using Tribit.Nodes.Dynamic;
using Tribit.World.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tribit.Tests
{
    public class RecipeTests
    {
        const string T = "\"$type\":\"Tribit.Nodes.Dynamic.";

        [Fact]
        public void ParsedRecipeCooksColourThatFollowsSceneTime()
        {
            var json = "{" + T + "Recipe, Tribit\",\"R\":{" + T + "ElapsedCharm, Tribit\",\"Key\":2},"
                + "\"G\":{" + T + "ValCharm, Tribit\",\"A\":0.0},\"B\":{" + T + "ValCharm, Tribit\",\"A\":0.0}}";
            var recipe = Chef.ParseJson(json);
            var node = new Node { Position = new Vector3(1, 2, 3) };

            Library.Set(LibValue.ElapsedSeconds, 0.5);
            var early = recipe.Cook(node);
            Library.Set(LibValue.ElapsedSeconds, 1);
            var late = recipe.Cook(node);

            Assert.Equal(102, early.R);
            Assert.Equal(204, late.R);
        }
    }
}
