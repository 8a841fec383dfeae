using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    /// <summary>
    /// Base for a component that exposes one value of a T1 component; every write goes through the
    /// auto adjusters in ascending Priority before it is applied.
    /// </summary>
    public abstract class CompValue<T1, T2> : MonoBehaviour where T1 : Component
    {
        protected abstract void SetImp(T2 _value);
        protected abstract T2 GetImp();

        //attribute logic in core, not in adjust, incase it is called before adjust logic
        protected T1 comp;
        public List<CompValueAdjuster<T2>> adjusterList = new List<CompValueAdjuster<T2>>();

        public T2 Value
        {
            get
            {
                return GetImp();
            }
            set
            {
                // A write can come before Awake, so the component and adjuster list are set up on
                // first use.
                if (comp == null)//not inited
                    Init();
                var tempValue = value;
                // Each adjuster gets the previous one's output, so order matters: with priorities
                // 0, 100 and 200, the 200 adjuster has the final say.
                foreach (var adjuster in adjusterList)
                {
                    if (adjuster == null)
                        continue;
                    if (!adjuster.auto)
                        continue;
                    tempValue = adjuster.Adjust(tempValue);
                }
                SetImp(tempValue);
            }
        }

        /// <summary>
        /// Writes the current value back through the chain so the starting position already obeys
        /// the adjusters.
        /// </summary>
        protected void Awake()
        {
            if (comp == null)//not inited by an earlier write
                Init();
            //Adjust normally
            Value = Value;
        }

        private void Init()
        {
            comp = GetComponent<T1>();
            List<CompValueAdjuster<T2>> tempList = new List<CompValueAdjuster<T2>>();
            // Adjusters found on the same GameObject are appended to any assigned in the
            // inspector; an adjuster listed in both places ends up in the list twice.
            GetComponents(tempList);
            adjusterList.AddRange(tempList);

            // OrderBy is a stable sort, so adjusters with equal priority keep their list order;
            // empty inspector slots are dropped.
            adjusterList = adjusterList.Where(adjuster => adjuster != null).OrderBy(adjuster => adjuster.Priority).ToList();
        }
    }
}
