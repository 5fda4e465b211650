using UnityEngine;

namespace TaldeNor.DesignPatterns
{
    /// <summary>
    /// One component of type T per game. The one the scene holds registers itself in Awake; when
    /// the scene holds none, the first use of Instance makes it on a GameObject of its own.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }
}
