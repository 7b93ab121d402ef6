// Stand-in for UnityEngine (Unity engine): ScriptableObject.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this stub has no CreateInstance overload that takes a class name.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => Create(type, null);

        internal static ScriptableObject Create(Type type, Action<ScriptableObject> init)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            init?.Invoke(so);
            Messages m = Messages.For(type);
            Messages.Run(so, m.Awake);
            Messages.Run(so, m.OnEnable);
            return so;
        }
    }
}
