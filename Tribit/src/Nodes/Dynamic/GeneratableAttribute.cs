/*
 * Marks Charm constructors that Chef.Fumble may pick; Test set to true makes that constructor
 * preferred over the others.
 */
using System;

namespace Tribit.Nodes.Dynamic
{
    [AttributeUsage(AttributeTargets.Constructor, Inherited = false, AllowMultiple = false)]
    sealed class GeneratableAttribute : Attribute
    {
        public bool Test { get; set; }

        public GeneratableAttribute(bool test = false)
        {
            this.Test = test;
        }
    }
}
