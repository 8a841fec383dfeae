// Stand-in for Unity's UnityEngine.Assertions and the post-processing package's UnityEngine.Rendering.PostProcessing:
// the game only imports these namespaces, so each holds one plain type of that library to exist.
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message, string userMessage) : base(message + " " + userMessage)
        {
        }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }
}
