using System;
using System.Collections.Generic;

namespace Tribit.Nodes.Dynamic
{
    public enum LibValue
    {
        X,
        Y,
        ElapsedSeconds,
        Param1,
        Z
    }

    /// <summary>
    /// The Library holds Values for Dynamic Nodes.
    /// Library.Values are accessed using Library.Get and Library.Set.
    /// </summary>
    public static class Library
    {
        /// <summary>
        /// Throws KeyNotFoundException if the key was never Set.
        /// </summary>
        public static double Get(LibValue key) => values[key].Value;

        /// <summary>
        /// The first Set for a key creates a self-storing Reference.
        /// </summary>
        public static void Set(LibValue key, double value)
        {
            if (!values.ContainsKey(key))
                values.Add(key, new Reference());
            values[key].Set(value);
        }

        static Dictionary<LibValue, Reference> values = new Dictionary<LibValue, Reference>();
    }

    /// <summary>
    /// The Reference wraps the getter and setter of a Library Value
    /// </summary>
    class Reference
    {
        double storedValue;
        readonly Func<double> getter;
        readonly Action<double> setter;

        /// <summary>
        /// Creates a Reference that stores its own value.
        /// </summary>
        public Reference()
        {
            getter = () => storedValue;
            setter = a => storedValue = a;
        }

        /// <summary>
        /// Getter-only reference: Set calls are silently ignored.
        /// </summary>
        public Reference(Func<double> getter) => (this.getter, setter) = (getter, _ => { });
        public Reference(Func<double> getter, Action<double> setter) => (this.getter, this.setter) = (getter, setter);

        public double Value => getter();
        public void Set(double value) => setter(value);
    }
}
