/*
 * Flattens a node tree depth-first, yielding each node before its descendants, lazily as the
 * caller enumerates.
 */
using System.Collections.Generic;
using Tribit.World.Nodes;

namespace Tribit
{
    public static class NodeExtensions
    {
        public static IEnumerable<INode> AsFlatList(this INode node)
        {
            yield return node;
            foreach(INode child in node.Children)
            {
                foreach(INode n in child.AsFlatList())
                {
                    yield return n;
                }
            }
        }
    }
}
