// Stand-in for Unity's UnityEngine.Profiling.Profiler: samples are no-ops.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}
