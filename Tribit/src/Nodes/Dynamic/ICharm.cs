/*
 * A charm turns a node into a double value.
 */
using System.Numerics;
using Tribit.World.Nodes;

namespace Tribit.Nodes.Dynamic
{
    public interface ICharm
    {
        double GetValue(INode node);
    }
}
