/*
 * Three charm trees, one per color channel, evaluated per node by Cook and serialized with full
 * type names for Chef to read back.
 */
using Newtonsoft.Json;
using System.Drawing;
using System.Numerics;
using Tribit.World.Nodes;

namespace Tribit.Nodes.Dynamic
{
    public class Recipe
    {
        public Charm R { get; set; }
        public Charm G { get; set; }
        public Charm B { get; set; }

        private readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
        };

        public Recipe() { }

        public Recipe(Charm r, Charm g, Charm b) => (R, G, B) = (r, g, b);

        public Color Cook(INode node)
        {
            // Charm values are scaled so 1 maps to 255; out-of-range results are clamped by
            // SafeFromArgb, and alpha is the clamped channel sum capped at 255, so black gives
            // alpha 0.
            double r = (R.GetValue(node) * 255);
            double g = (G.GetValue(node) * 255);
            double b = (B.GetValue(node) * 255);

            r = r * 0.8 + g * 0.1 + b * 0.1;
            g = r * 0.1 + g * 0.8 + b * 0.1;
            b = r * 0.1 + g * 0.1 + b * 0.8;

            return Drawing.ColorMapper.SafeFromArgb(
                (int)(r.Clamp(0, 255) + g.Clamp(0, 255) + b.Clamp(0, 255)),
                (int)(r),
                (int)(g),
                (int)(b));
        }

        public string ToJson() => JsonConvert.SerializeObject(this, jsonSettings);
    }
}
