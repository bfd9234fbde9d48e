/*
 * Builds expression trees of numbers evaluated against a node. Leaf charms yield a constant, a
 * library value, or a node's local or world coordinate. Composite charms hold child charms in A
 * and B and combine their GetValue results with arithmetic, trigonometry or rounding. The
 * arithmetic operators on Charm build AddCharm, SubtractCharm, MultiplyCharm or DivideCharm trees
 * rather than numbers, so a formula is written once and recomputed on each GetValue call. Children
 * are settable properties, so most trees can also be built through parameterless constructors and
 * setters. Evaluation recurses into the children, so every child a charm uses must be set first.
 */
using Newtonsoft.Json;
using System;
using Tribit.World.Nodes;

namespace Tribit.Nodes.Dynamic
{
    public abstract class Charm : ICharm
    {
        /// <summary>
        /// Operands are captured by reference, not evaluated: a + b yields a tree whose value is
        /// recomputed from a and b on every GetValue.
        /// </summary>
        public static Charm operator +(Charm a, Charm b)
        {
            return new AddCharm(a, b);
        }
        public static Charm operator -(Charm a, Charm b)
        {
            return new SubtractCharm(a, b);
        }
        public static Charm operator *(Charm a, Charm b)
        {
            return new MultiplyCharm(a, b);
        }
        public static Charm operator /(Charm a, Charm b)
        {
            return new DivideCharm(a, b);
        }
        /// <summary>
        /// Evaluates the charm for one node; leaves that ignore the node still receive it, so the
        /// same call works on any tree.
        /// </summary>
        public abstract double GetValue(INode node);
    }
    /// <summary>
    /// Forwards to whatever charm A holds, without changing its value.
    /// </summary>
    public class DummyCharm : Charm
    {
        public Charm A { get; set; }
        public override double GetValue(INode node)
        {
            return A.GetValue(node);
        }
    }
    /// <summary>
    /// Constant leaf; it is 0 when built without a value.
    /// </summary>
    public class ValCharm : Charm
    {
        public double A { get; set; } = 0;
        public ValCharm()
        {

        }
        public ValCharm(double value)
        {
            A = value;
        }
        public override double GetValue(INode node)
        {
            return A;
        }
    }
    public class LibCharm : Charm
    {
        public LibCharm()
        {

        }
        public LibCharm(LibValue key)
        {
            Key = key;
        }

        public LibValue Key { get; set; }

        /// <summary>
        /// The node argument is not used, so every node gets the same library value for Key.
        /// </summary>
        public override double GetValue(INode node)
        {
            return Library.Get(Key);
        }
    }
    /// <summary>
    /// Reads the node's own Position, before any parent transform; the World variants below read
    /// WorldCalculatedPosition, which Node.Update fills in.
    /// </summary>
    public class XPosCharm : Charm
    {
        public override double GetValue(INode node)
        {
            return node.Position.X;
        }
    }
    public class YPosCharm : Charm
    {
        public override double GetValue(INode node)
        {
            return node.Position.Y;
        }
    }
    public class ZPosCharm : Charm
    {
        public override double GetValue(INode node)
        {
            return node.Position.Z;
        }
    }
    /// <summary>
    /// Reads the world position stored by the node's last Update, so it includes all parent
    /// transforms.
    /// </summary>
    public class XWorldPosCharm : Charm
    {
        public override double GetValue(INode node)
        {
            return node.WorldCalculatedPosition.X;
        }
    }
    public class YWorldPosCharm : Charm
    {
        public override double GetValue(INode node)
        {
            return node.WorldCalculatedPosition.Y;
        }
    }
    public class ZWorldPosCharm : Charm
    {
        public override double GetValue(INode node)
        {
            return node.WorldCalculatedPosition.Z;
        }
    }
    public class ElapsedBounceCharm : ElapsedCharm
    {
        [Generatable(false)]
        public ElapsedBounceCharm()
        {

        }
        /// <summary>
        /// Maps the elapsed library value t to sin(t·π/2): 0 at t=0, 1 at t=1, 0 at t=2 and −1 at
        /// t=3, repeating every 4 units.
        /// </summary>
        public override double GetValue(INode node)
        {
            return Math.Sin(base.GetValue(node) * (Math.PI) / 2);
        }
    }
    public class ElapsedTanCharm : ElapsedCharm
    {
        [Generatable(false)]
        public ElapsedTanCharm()
        {

        }
        /// <summary>
        /// Tangent of the elapsed value, which grows without bound as t nears odd multiples of π/2
        /// (about 1.571).
        /// </summary>
        public override double GetValue(INode node)
        {
            return Math.Tan(base.GetValue(node));
        }
    }
    public class XPosDividedBy20 : XPosCharm
    {
        [Generatable(false)]
        public XPosDividedBy20()
        {

        }
        /// <summary>
        /// The node's local X scaled down by 20, e.g. X=60 gives 3.
        /// </summary>
        public override double GetValue(INode node)
        {
            return base.GetValue(node) / 20;
        }
    }
    public class YPosDividedBy20 : YPosCharm
    {
        [Generatable(false)]
        public YPosDividedBy20()
        {

        }
        public override double GetValue(INode node)
        {
            return base.GetValue(node) / 20;
        }
    }
    public class ZPosDividedBy20 : ZPosCharm
    {
        [Generatable(false)]
        public ZPosDividedBy20()
        {

        }
        public override double GetValue(INode node)
        {
            return base.GetValue(node) / 20;
        }
    }
    /// <summary>
    /// Multiplies its child by a fixed ValCharm(10); when built parameterless, A and B stay null
    /// until set.
    /// </summary>
    public class Times10Charm : MultiplyCharm
    {
        public Times10Charm()
        {

        }
        [Generatable(false)]
        public Times10Charm(Charm a) : base(a, new ValCharm(10))
        {

        }
    }
    public class TanDividedByTwo : Charm
    {
        public Charm A { get; set; }

        public TanDividedByTwo()
        {

        }
        [Generatable(false)]
        public TanDividedByTwo(Charm a)
        {
            A = a;
        }
        /// <summary>
        /// Takes the tangent of A's value in radians and then halves it, e.g. A=π/4 gives 0.5.
        /// </summary>
        public override double GetValue(INode node)
        {
            return Math.Tan(A.GetValue(node)) / 2;
        }
    }
    /// <summary>
    /// Unlike most charms it has no parameterless constructor, so it can only be made with a child.
    /// </summary>
    public class RoundOneDecCharm : Charm
    {
        public Charm A { get; set; }
        [Generatable(false)]
        public RoundOneDecCharm(Charm a)
        {
            A = a;
        }
        public override double GetValue(INode node)
        {
            // Math.Round rounds midpoints to even by default, so 0.25 gives 0.2 and 0.75 gives
            // 0.8.
            return Math.Round(A.GetValue(node), 1);
        }
    }
    public class RoundOneCharm : Charm
    {
        public Charm A { get; set; }
        [Generatable(false)]
        public RoundOneCharm(Charm a)
        {
            A = a;
        }
        public override double GetValue(INode node)
        {
            // Rounds to a whole number with midpoints to even: 2.5 gives 2 and 3.5 gives 4.
            return Math.Round(A.GetValue(node), 0);
        }
    }
    /// <summary>
    /// A LibCharm fixed to LibValue.ElapsedSeconds; ElapsedBounceCharm and ElapsedTanCharm derive
    /// from it and reshape base.GetValue.
    /// </summary>
    public class ElapsedCharm : LibCharm
    {
        [Generatable(false)]
        public ElapsedCharm() : base(LibValue.ElapsedSeconds)
        {

        }
    }
    public class AddCharm : Charm
    {
        public Charm A { get; set; }
        public Charm B { get; set; }

        public AddCharm()
        {

        }
        [Generatable(false)]
        public AddCharm(Charm a, Charm b)
        {
            A = a;
            B = b;
        }

        public override double GetValue(INode node)
        {
            // A and B are evaluated against the same node; SubtractCharm and MultiplyCharm follow
            // the same pattern.
            return A.GetValue(node) + B.GetValue(node);
        }
    }
    public class SubtractCharm : Charm
    {
        public Charm A { get; set; }
        public Charm B { get; set; }

        public SubtractCharm()
        {

        }
        [Generatable(false)]
        public SubtractCharm(Charm a, Charm b)
        {
            A = a;
            B = b;
        }

        public override double GetValue(INode node)
        {
            // Operand order matters: the result is A minus B.
            return A.GetValue(node) - B.GetValue(node);
        }
    }
    public class MultiplyCharm : Charm
    {
        public Charm A { get; set; }
        public Charm B { get; set; }

        public MultiplyCharm()
        {

        }
        [Generatable(false)]
        public MultiplyCharm(Charm a, Charm b)
        {
            A = a;
            B = b;
        }

        public override double GetValue(INode node)
        {
            return A.GetValue(node) * B.GetValue(node);
        }
    }
    public class NegateCharm : Charm
    {
        public Charm A { get; set; }

        public NegateCharm()
        {

        }
        [Generatable(false)]
        public NegateCharm(Charm a)
        {
            A = a;
        }

        public override double GetValue(INode node)
        {
            return -A.GetValue(node);
        }
    }
    public class DivideCharm : Charm
    {
        public Charm A { get; set; }
        public Charm B { get; set; }
        public DivideCharm()
        {

        }
        [Generatable(false)]
        public DivideCharm(Charm a, Charm b)
        {
            A = a;
            B = b;
        }

        public override double GetValue(INode node)
        {
            // A zero divisor yields 0 rather than infinity or NaN, so 6 / 0 gives 0; when B is
            // nonzero it is evaluated a second time for the division.
            if (B.GetValue(node) != 0)
                return A.GetValue(node) / B.GetValue(node);
            return 0;
        }
    }
    public class SinCharm : Charm
    {
        public Charm A { get; set; }

        public SinCharm()
        {

        }
        [Generatable(false)]
        public SinCharm(Charm a)
        {
            A = a;
        }

        public override double GetValue(INode node)
        {
            // A's value is taken as an angle in radians, as in CosCharm.
            return Math.Sin(A.GetValue(node));
        }
    }
    public class CosCharm : Charm
    {
        public Charm A { get; set; }

        public CosCharm()
        {

        }
        [Generatable(false)]
        public CosCharm(Charm a)
        {
            A = a;
        }

        public override double GetValue(INode node)
        {
            return Math.Cos(A.GetValue(node));
        }
    }
}
