// Stand-in for Unity's player loop: scenes, frames, input and clip events, driven by the host program.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host drives: scenes it registered, frames on a game clock, keys, touches.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 0.05f;

        internal static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal static readonly List<Tuple<double, Animator, Tuple<string, float, string>>> mClipEvents = new List<Tuple<double, Animator, Tuple<string, float, string>>>();
        internal static readonly Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Action> mScenes = new Dictionary<string, Action>();
        internal static string mPendingLevel;
        internal static int mFrame;
        internal static double mTime;
        internal static bool mIsQuit;

        public static List<GameObject> Roots { get; } = new List<GameObject>();

        public static bool IsQuit
        {
            get { return mIsQuit; }
        }

        public static void RegisterScene(string aName, Action aBuild)
        {
            mScenes[aName] = aBuild;
        }

        public static void RegisterPrefab(string aPath, GameObject aPrefab)
        {
            Roots.Remove(aPrefab);
            mPrefabs[aPath] = aPrefab;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then builds the scene.
        /// </summary>
        public static void LoadScene(string aName)
        {
            foreach (GameObject lRoot in Roots.ToArray())
            {
                if (!lRoot.mKept)
                {
                    lRoot.Kill();
                }
            }
            mCoroutines.RemoveAll(lCoroutine => lCoroutine.mOwner.mDestroyed);
            mScenes[aName]();
        }

        /// <summary>
        /// Every active object of the scene, depth first.
        /// </summary>
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            Stack<GameObject> lStack = new Stack<GameObject>();
            for (int i = Roots.Count - 1; i >= 0; i--)
            {
                lStack.Push(Roots[i]);
            }
            while (lStack.Count > 0)
            {
                GameObject lObject = lStack.Pop();
                if (!lObject.mActive || lObject.mDestroyed)
                {
                    continue;
                }
                yield return lObject;
                List<Transform> lChildren = lObject.transform.mChildren;
                for (int i = lChildren.Count - 1; i >= 0; i--)
                {
                    lStack.Push(lChildren[i].gameObject);
                }
            }
        }

        /// <summary>
        /// One frame: Start, Update, coroutines, end of frame, clip events, level load.
        /// </summary>
        public static void RunFrame()
        {
            mFrame++;
            mTime += FrameTime;
            Input.BeginFrame();
            // Only Start and Update are sent each frame. Unity also sends Awake, OnEnable,
            // LateUpdate and FixedUpdate, which no behaviour receives here.
            List<MonoBehaviour> lBehaviours = new List<MonoBehaviour>();
            foreach (GameObject lObject in ActiveObjects())
            {
                lBehaviours.AddRange(lObject.GetComponents<MonoBehaviour>());
            }
            foreach (MonoBehaviour lBehaviour in lBehaviours)
            {
                if (!lBehaviour.mStarted && lBehaviour.enabled && lBehaviour.gameObject.activeInHierarchy)
                {
                    lBehaviour.mStarted = true;
                    // A Start declared to return IEnumerator is invoked, but its enumerator is
                    // dropped, so its body never runs, whereas Unity runs such a Start as a
                    // coroutine.
                    Call(lBehaviour, "Start");
                }
            }
            foreach (MonoBehaviour lBehaviour in lBehaviours)
            {
                if (lBehaviour.mStarted && lBehaviour.enabled && lBehaviour.gameObject.activeInHierarchy)
                {
                    Call(lBehaviour, "Update");
                }
            }
            Resume(false);
            Resume(true);
            foreach (Tuple<double, Animator, Tuple<string, float, string>> lEvent in mClipEvents.ToArray())
            {
                if (lEvent.Item1 <= mTime + 1e-6)
                {
                    mClipEvents.Remove(lEvent);
                    lEvent.Item2.Fire(lEvent.Item3);
                }
            }
            Input.EndFrame();
            if (mPendingLevel != null)
            {
                string lLevel = mPendingLevel;
                mPendingLevel = null;
                LoadScene(lLevel);
            }
        }

        private static void Resume(bool aEndOfFrame)
        {
            foreach (Coroutine lCoroutine in mCoroutines.ToArray())
            {
                // Only the owner's destruction ends a coroutine here, so it keeps resuming while
                // the owner's object is inactive, whereas Unity stops coroutines when their object
                // is deactivated.
                if (lCoroutine.mOwner.mDestroyed)
                {
                    mCoroutines.Remove(lCoroutine);
                }
                else if (mCoroutines.Contains(lCoroutine) && lCoroutine.IsReady(aEndOfFrame))
                {
                    lCoroutine.Step();
                }
            }
        }

        /// <summary>
        /// Frames until the game clock has run the given time.
        /// </summary>
        public static void Wait(float aSeconds)
        {
            double lEnd = mTime + aSeconds - 1e-6;
            while (mTime < lEnd && !mIsQuit)
            {
                RunFrame();
            }
        }

        public static void PressKey(KeyCode aKey)
        {
            Input.mPendingKey = aKey;
        }

        public static void Touch(Vector2 aPosition)
        {
            Input.mTouch = new Touch { position = aPosition, phase = TouchPhase.Began };
            Input.mTouching = true;
        }

        public static void Release()
        {
            Input.mTouch.phase = TouchPhase.Ended;
        }

        internal static void Call(MonoBehaviour aBehaviour, string aMethodName)
        {
            MethodInfo lMethod = aBehaviour.GetType().GetMethod(aMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (lMethod != null)
            {
                Run(aBehaviour, lMethod, null);
            }
        }

        /// <summary>
        /// Invokes a script method as Unity does: an exception is logged and the frame goes on.
        /// </summary>
        internal static void Run(Component aComponent, MethodInfo aMethod, object[] aArgs)
        {
            try
            {
                aMethod.Invoke(aComponent, aArgs);
            }
            catch (TargetInvocationException lException)
            {
                Report(lException.InnerException, aComponent.GetType().Name + "." + aMethod.Name);
            }
        }

        public static void Report(Exception aException, string aWhere)
        {
            Console.WriteLine("exception: " + aException.GetType().Name + " in " + aWhere + ": " + aException.Message);
        }
    }
}
