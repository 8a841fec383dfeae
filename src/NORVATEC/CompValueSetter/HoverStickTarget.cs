/*
 * Holds the HoverStickAdjusters currently snapped to this object, and HoverStickAdjuster's trigger
 * callbacks add and remove the entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORVATEC.CompValueSetter
{
    public class HoverStickTarget : MonoBehaviour
    {
        [HideInInspector]
        public List<HoverStickAdjuster> curAdjusterList = new List<HoverStickAdjuster>();
    }
}
