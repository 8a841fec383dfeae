// Stand-in for Unity's Camera.targetTexture: the RenderTexture the camera would draw into (its size then sets the pixel rect).
namespace UnityEngine
{
    public partial class Camera
    {
        private RenderTexture target;

        public RenderTexture targetTexture
        {
            get { return target; }
            set { target = value; }
        }

        partial void TargetSize(ref float width, ref float height)
        {
            if (target != null)
            {
                width = target.width;
                height = target.height;
            }
        }

        partial void CopyTargetFrom(Camera other)
        {
            target = other.target;
        }
    }
}
