// Stand-in for DOTween's path namespace (DG.Tweening.Plugins.Core.PathCore), which the game imports but does not use.
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    // A path control point pair; no path tweens are made here.
    public struct ControlPoint
    {
        public Vector3 a;
        public Vector3 b;
    }
}
