// Stand-in for Unity's ScriptableObject: a data object made by CreateInstance (Awake and OnEnable are called).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            World.SendToScriptable(so, Msg.Awake);
            World.SendToScriptable(so, Msg.OnEnable);
            return so;
        }
    }
}
