// Stand-in for DOTween's plugin options (DG.Tweening.Plugins.Options): the settings a shortcut gives its tween.
using DG.Tweening;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct VectorOptions
    {
        // Only this axis is written (the others keep their current value); None writes all.
        public AxisConstraint axisConstraint;
        public bool snapping;
    }

    public struct ColorOptions
    {
        // Only the alpha channel is written (DOFade).
        public bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        public RotateMode rotateMode;
    }
}
