using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    /// <summary>
    /// One step in a CompValue chain; it receives the value so far and returns the value to pass
    /// on.
    /// </summary>
    public abstract class CompValueAdjuster<T2> : MonoBehaviour
    {
        /// <summary>
        /// indicates whether it is auto adjusted
        /// </summary>
        public bool auto = true;
        /// <summary>
        /// smaller priority will adjust first
        /// </summary>
        public abstract int Priority { get; }
        /// <summary>
        /// Must return the value unchanged when it has nothing to adjust.
        /// </summary>
        public abstract T2 Adjust(T2 _value);
    }
}
