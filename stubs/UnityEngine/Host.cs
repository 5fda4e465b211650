// Stand-in for the Unity player's loop, which can't run here. Not a Unity API: the example and the
// tests play the host through RunFrame, SendApplicationFocus and Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;

        /// <summary>
        /// One frame of the given seconds: Start for the behaviours that have not started, Update,
        /// then the coroutines whose wait is over.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        ((MonoBehaviour)behaviour).StartCoroutine(routine);
                    }
                }
            }
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.destroyed)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // Only destruction stops a coroutine here; Unity also stops it when the owner's
                // object is deactivated.
                if (coroutine.owner.destroyed)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutines.Contains(coroutine) && coroutine.IsDue())
                {
                    coroutine.Step();
                }
            }
        }

        public static void SendApplicationFocus(bool focus)
        {
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                Send(behaviour, "OnApplicationFocus", focus);
            }
        }

        /// <summary>
        /// The app quits: every object is destroyed and PlayerPrefs are saved, so the next launch
        /// starts from what is on disk.
        /// </summary>
        public static void Quit()
        {
            // No OnApplicationQuit message is sent before the objects are destroyed, unlike in
            // Unity's player.
            foreach (GameObject gameObject in gameObjects.ToArray())
            {
                Object.Destroy(gameObject);
            }
            coroutines.Clear();
            PlayerPrefs.Save();
            PlayerPrefs.values = null;
            Time.timeScale = 1f;
            Time.time = 0f;
        }

        private static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> behaviours = new List<Behaviour>();
            foreach (GameObject gameObject in gameObjects.ToArray())
            {
                // Only each object's own activeSelf is checked here, whereas Unity also skips
                // disabled behaviours and objects whose parent is inactive.
                if (gameObject.activeSelf)
                {
                    foreach (Component component in gameObject.components)
                    {
                        if (component is Behaviour)
                        {
                            behaviours.Add((Behaviour)component);
                        }
                    }
                }
            }
            return behaviours;
        }

        /// <summary>
        /// Calls a message method by name, private or not, as Unity does.
        /// </summary>
        internal static object Send(Component component, string message, params object[] args)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == message && method.GetParameters().Length == args.Length)
                    {
                        try
                        {
                            // An exception from a message method propagates out of the frame with
                            // its original stack trace, whereas Unity logs it and goes on with the
                            // other behaviours.
                            return method.Invoke(component, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
            }
            return null;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator _routine;
        private int _frame;
        private float _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
        }

        internal bool IsDue()
        {
            return _frame < Host.frameCount && Time.time >= _resumeTime;
        }

        internal void Step()
        {
            if (!_routine.MoveNext())
            {
                Host.coroutines.Remove(this);
                return;
            }
            _frame = Host.frameCount;
            WaitForSeconds wait = _routine.Current as WaitForSeconds;
            // Anything but WaitForSeconds resumes on the next frame, so a yielded Coroutine or
            // nested IEnumerator is not waited for as Unity would wait.
            _resumeTime = wait == null ? 0f : Time.time + wait.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
