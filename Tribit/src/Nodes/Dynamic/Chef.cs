/*
 * Builds, mutates and loads Recipes: trees of Charm objects, one per color channel. Random
 * construction goes through Fumble, which picks by reflection a Charm subclass constructor marked
 * Generatable that accepts the given arguments and invokes it. DogCharm seeds a tree from
 * elapsed-time and position charms, DogIt assembles three such trees and randomly mutates, merges
 * or zeroes channels, and Load and ParseJson read recipes from JSON files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tribit.Nodes.Dynamic
{
    public class Chef
    {
        public Chef()
        {
            // Collects every subclass of Charm defined in Charm's own assembly once, so Fumble can
            // search their constructors.
            this.allCharmTypes = Assembly.GetAssembly(typeof(Charm)).DefinedTypes.Where(t => t.IsSubclassOf(typeof(Charm))).ToArray();
        }

        private readonly TypeInfo[] allCharmTypes;

        private static Random rand = new Random();

        /// <summary>
        /// Each channel goes through one independent random mutation step.
        /// </summary>
        public void Mutate(ref Recipe recipe)
        {
            recipe.R = Mutate(recipe.R);
            recipe.G = Mutate(recipe.G);
            recipe.B = Mutate(recipe.B);
        }

        private Charm Mutate(Charm n)
        {
            switch (rand.Next(1, 3))
            {
                case 1: return n;
                case 2: return Fumble(n);
                case 3: return Fumble(n, Fumble());
            }
            throw new InvalidOperationException();
        }

        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
        public static Recipe ParseJson(string json)
        {
            // Every $type property in the document is resolved and checked with IsRecipeType
            // before deserializing with TypeNameHandling.All; one unresolvable or disallowed type
            // rejects the whole input. A bare-value root has no properties to check.
            var root = JToken.Parse(json) as JContainer;
            if (root != null)
            {
                foreach (var property in root.Descendants().OfType<JProperty>().Where(p => p.Name == "$type"))
                {
                    var type = property.Value.Type == JTokenType.String ? Type.GetType((string)property.Value, false) : null;
                    if (!IsRecipeType(type))
                        throw new JsonSerializationException($"Type '{property.Value}' is not allowed in a recipe.");
                }
            }
            return JsonConvert.DeserializeObject<Recipe>(json, jsonSettings);
        }

        /// <summary>
        /// Allows arrays of allowed elements, generic types defined in Charm's assembly or
        /// System.Collections.Generic whose type arguments are all allowed, and otherwise types
        /// from Charm's assembly, primitives, string and decimal; e.g. List&lt;ValCharm&gt; passes,
        /// a generic from another namespace fails.
        /// </summary>
        private static bool IsRecipeType(Type t)
        {
            if (t == null)
                return false;
            if (t.IsArray)
                return IsRecipeType(t.GetElementType());
            if (t.IsGenericType)
            {
                var def = t.GetGenericTypeDefinition();
                return (def.Assembly == typeof(Charm).Assembly || def.Namespace == "System.Collections.Generic")
                    && t.GetGenericArguments().All(IsRecipeType);
            }
            return t.Assembly == typeof(Charm).Assembly || t.IsPrimitive || t == typeof(string) || t == typeof(decimal);
        }

        public Recipe DogIt()
        {
            var @out = new Recipe()
            {
                R = DogCharm(),
                G = DogCharm(),
                B = DogCharm()
            };

            var mutations = rand.Next(0, 10);
            for (int i = 0; i < mutations; i++)
            {
                Mutate(ref @out);
            }
            // sometimes bleed colors together
            switch (rand.Next(1, 7))
            {
                // Draws 1..6, so four of six outcomes merge channels; merged channels then share
                // one Charm instance.
                case 1:
                    var rg = Fumble(@out.R, @out.G);
                    @out.R = rg;
                    @out.G = rg;
                    break;
                case 2:
                    var gb = Fumble(@out.G, @out.B);
                    @out.G = gb;
                    @out.B = gb;
                    break;
                case 3:
                    var rb = Fumble(@out.R, @out.B);
                    @out.R = rb;
                    @out.B = rb;
                    break;
                case 4:
                    var rgb = Fumble(@out.R, Fumble(@out.G, @out.B));
                    @out.R = rgb;
                    @out.G = rgb;
                    @out.B = rgb;
                    break;
            }
            // sometimes drop color channels
            switch (rand.Next(1, 10))
            {
                // Draws 1..9; cases 1–6 replace one or two channels with ValCharm(0), the rest
                // leave all three.
                case 1: @out.R = new ValCharm(0); break;
                case 2: @out.G = new ValCharm(0); break;
                case 3: @out.B = new ValCharm(0); break;
                case 4:
                    @out.R = new ValCharm(0);
                    @out.G = new ValCharm(0);
                    break;
                case 5:
                    @out.G = new ValCharm(0);
                    @out.B = new ValCharm(0);
                    break;
                case 6:
                    @out.R = new ValCharm(0);
                    @out.B = new ValCharm(0);
                    break;
            }

            return @out;
        }

        public Charm DogCharm()
        {
            // Leaf charms: elapsed time and three position charms, later combined in pairs or
            // wrapped singly by Fumble.
            Charm time = new ElapsedCharm();
            Charm x = new XPosDividedBy20();
            Charm y = new YPosDividedBy20();
            Charm z = new ZPosDividedBy20();

            var rng = rand.Next(1, 3);

            if (rng < 3)
                time = Fumble(time, z);
            switch (rng)
            {
                case 1: return Fumble(Fumble(time, x), Fumble(y));
                case 2: return Fumble(Fumble(time), Fumble(x, y));
                case 3: return Fumble(Fumble(time, y), Fumble(x));
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Pick a random charm with the given arguments
        /// </summary>
        public Charm Fumble(params object[] arguments)
        {
            // Constructors are matched on the runtime types of the arguments, so a null argument
            // throws here, and an empty call looks for parameterless constructors.
            var argTypes = arguments.Select(a => a.GetType()).ToArray();
            var validConstructors = allCharmTypes
                .Select(t => t.GetConstructor(argTypes))
                .Where(c => c != null && c.GetCustomAttributes<GeneratableAttribute>().Any())
                .ToArray();
            // Constructors whose Generatable attribute has Test set take precedence: if any exist,
            // only they can be picked.
            var possibleConstructors = validConstructors
                .Where(c => c.GetCustomAttribute<GeneratableAttribute>().Test)
                .ToArray();
            if (possibleConstructors.Any())
                validConstructors = possibleConstructors;

            if (validConstructors.Length == 0)
            {
                string args = string.Join(", ", argTypes.Select(t => t.Name));
                throw new Exception($"No Charm taking ({args}) was found.");
            }

            var index = rand.Next(0, validConstructors.Length);
            return (Charm)validConstructors[index].Invoke(arguments);
        }

        public static Recipe Load(string name)
        {
            // Resolved against the current working directory; the name gets the .rcp extension.
            var folder = Path.GetFullPath("Recipes");
            var path = Path.GetFullPath(Path.Combine(folder, $"{name}.rcp"));
            // Rejects names whose full path leaves the Recipes folder, such as "../x"; the
            // separator suffix also stops a sibling like "RecipesOld" from matching.
            if (!path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"Recipe '{name}' is outside the recipe folder.", nameof(name));
            return ParseJson(File.ReadAllText(path));
        }
    }
}
