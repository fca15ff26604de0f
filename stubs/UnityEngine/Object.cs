// Stand-in for Unity's engine: objects, game objects, components and behaviours, with the
// lifetime rules the scripts rely on (a destroyed object compares equal to null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns; == null is true once the object is destroyed.
    /// </summary>
    public class Object
    {
        internal bool mDestroyed;
        private string mName;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        private static bool IsNull(Object aObject)
        {
            return ReferenceEquals(aObject, null) || aObject.mDestroyed;
        }

        public static bool operator ==(Object aLeft, Object aRight)
        {
            if (IsNull(aLeft) || IsNull(aRight))
            {
                return IsNull(aLeft) && IsNull(aRight);
            }
            return ReferenceEquals(aLeft, aRight);
        }

        public static bool operator !=(Object aLeft, Object aRight)
        {
            return !(aLeft == aRight);
        }

        public override bool Equals(object aOther)
        {
            return aOther == null ? mDestroyed : ReferenceEquals(this, aOther);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Deep copy of a game object with its children and components, put in the scene as a root.
        /// </summary>
        public static Object Instantiate(Object aOriginal)
        {
            // Only a GameObject can be copied: a Component argument throws InvalidCastException
            // here, whereas Unity copies that component's whole object and returns the copied
            // component.
            return ((GameObject)aOriginal).Clone(null);
        }

        public static void DestroyImmediate(Object aObject)
        {
            ((GameObject)aObject).Kill();
        }

        public static void DontDestroyOnLoad(Object aObject)
        {
            GameObject lObject = aObject is Component lComponent ? lComponent.gameObject : (GameObject)aObject;
            // The root of the given object is kept wherever the object sits in the hierarchy,
            // while Unity honours DontDestroyOnLoad only on a root object and warns otherwise.
            lObject.transform.root.gameObject.mKept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActive = true;
        internal bool mKept;
        private readonly Transform mTransform;

        public string tag = "Untagged";

        public GameObject(string aName)
        {
            name = aName;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            EngineHost.Roots.Add(this);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public bool activeSelf
        {
            get { return mActive; }
        }

        public bool activeInHierarchy
        {
            get { return mActive && !mDestroyed && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activation starts the clip events of the object's Animators.
        /// </summary>
        public void SetActive(bool aValue)
        {
            bool lWasActive = mActive;
            mActive = aValue;
            if (aValue && !lWasActive)
            {
                foreach (Animator lAnimator in GetComponents<Animator>())
                {
                    lAnimator.Schedule(null);
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T lComponent = new T();
            lComponent.mGameObject = this;
            mComponents.Add(lComponent);
            return lComponent;
        }

        public T GetComponent<T>()
        {
            foreach (Component lComponent in mComponents)
            {
                if (lComponent is T lFound)
                {
                    return lFound;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> lList = new List<T>();
            foreach (Component lComponent in mComponents)
            {
                if (lComponent is T lFound)
                {
                    lList.Add(lFound);
                }
            }
            return lList.ToArray();
        }

        /// <summary>
        /// Searches the object itself always, its children only while they are active.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T lFound = GetComponent<T>();
            if (lFound != null)
            {
                return lFound;
            }
            foreach (Transform lChild in mTransform.mChildren)
            {
                if (lChild.gameObject.mActive)
                {
                    lFound = lChild.gameObject.GetComponentInChildren<T>();
                    if (lFound != null)
                    {
                        return lFound;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Active objects only, depth first, the object itself first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> lList = new List<T>();
            Collect(lList);
            return lList.ToArray();
        }

        private void Collect<T>(List<T> aList)
        {
            if (!mActive)
            {
                return;
            }
            aList.AddRange(GetComponents<T>());
            foreach (Transform lChild in mTransform.mChildren)
            {
                lChild.gameObject.Collect(aList);
            }
        }

        /// <summary>
        /// Calls the named method, public or not, on every component that has it.
        /// </summary>
        public void SendMessage(string aMethodName, object aValue = null)
        {
            foreach (Component lComponent in mComponents.ToArray())
            {
                MethodInfo lMethod = lComponent.GetType().GetMethod(aMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A message that no component receives is dropped silently, while Unity by default
                // logs an error for it.
                if (lMethod != null)
                {
                    EngineHost.Run(lComponent, lMethod, lMethod.GetParameters().Length == 0 ? null : new object[] { aValue });
                }
            }
        }

        /// <summary>
        /// The first active object of that name in the scene, depth first.
        /// </summary>
        public static GameObject Find(string aName)
        {
            // The name is matched whole, so a path such as "Parent/Child" finds nothing here,
            // whereas Unity follows it through the hierarchy.
            return Search(lObject => lObject.name == aName);
        }

        public static GameObject FindGameObjectWithTag(string aTag)
        {
            return Search(lObject => lObject.tag == aTag);
        }

        internal static GameObject Search(Predicate<GameObject> aMatch)
        {
            foreach (GameObject lObject in EngineHost.ActiveObjects())
            {
                if (aMatch(lObject))
                {
                    return lObject;
                }
            }
            return null;
        }

        internal GameObject Clone(Transform aParent)
        {
            GameObject lClone = new GameObject(aParent == null ? name + "(Clone)" : name);
            lClone.tag = tag;
            lClone.mActive = mActive;
            lClone.transform.position = mTransform.position;
            if (aParent != null)
            {
                lClone.transform.SetParent(aParent);
            }
            foreach (Component lComponent in mComponents)
            {
                if (lComponent != mTransform)
                {
                    // Components are copied field by field, so references into the copied tree
                    // still point at the originals, unlike Unity, which redirects them to the
                    // copies. A copy of a started behaviour also keeps mStarted and never gets
                    // Start.
                    lClone.mComponents.Add(lComponent.CloneFor(lClone));
                }
            }
            foreach (Transform lChild in mTransform.mChildren)
            {
                lChild.gameObject.Clone(lClone.transform);
            }
            return lClone;
        }

        internal void Kill()
        {
            mTransform.SetParent(null);
            EngineHost.Roots.Remove(this);
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            mDestroyed = true;
            foreach (Component lComponent in mComponents)
            {
                lComponent.mDestroyed = true;
                // OnDestroy goes only to behaviours whose Start has run, while Unity sends it to
                // any behaviour on an object that was ever active, after OnDisable, which is never
                // sent here.
                if (lComponent is MonoBehaviour lBehaviour && lBehaviour.mStarted)
                {
                    EngineHost.Call(lBehaviour, "OnDestroy");
                }
            }
            foreach (Transform lChild in mTransform.mChildren)
            {
                lChild.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public void SendMessage(string aMethodName, object aValue = null)
        {
            mGameObject.SendMessage(aMethodName, aValue);
        }

        internal virtual Component CloneFor(GameObject aObject)
        {
            Component lClone = (Component)MemberwiseClone();
            lClone.mGameObject = aObject;
            return lClone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Start runs once before the first Update of an active behaviour; coroutines resume after Update;
    /// OnDestroy runs when a started behaviour is destroyed.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;

        public Coroutine StartCoroutine(IEnumerator aRoutine)
        {
            Coroutine lCoroutine = new Coroutine(this, aRoutine);
            EngineHost.mCoroutines.Add(lCoroutine);
            lCoroutine.Step();
            return lCoroutine;
        }

        public void StopCoroutine(IEnumerator aRoutine)
        {
            EngineHost.mCoroutines.RemoveAll(lCoroutine => lCoroutine.mRoot == aRoutine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.mCoroutines.RemoveAll(lCoroutine => lCoroutine.mOwner == this);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 position;

        public Transform parent
        {
            get { return mParent; }
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int aIndex)
        {
            return mChildren[aIndex];
        }

        public void SetParent(Transform aParent)
        {
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            else
            {
                EngineHost.Roots.Remove(gameObject);
            }
            mParent = aParent;
            if (aParent != null)
            {
                aParent.mChildren.Add(this);
            }
            else if (!gameObject.mDestroyed)
            {
                EngineHost.Roots.Add(gameObject);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float aSeconds)
        {
            mSeconds = aSeconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: its enumerator and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoot;
        internal object mWait;
        internal double mResumeTime;
        internal int mResumeFrame;

        internal Coroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
        {
            mOwner = aOwner;
            mRoot = aRoutine;
        }

        /// <summary>
        /// Whether what the coroutine waits for has come, in the ordinary or the end-of-frame phase.
        /// </summary>
        internal bool IsReady(bool aEndOfFrame)
        {
            if (mWait is WaitForEndOfFrame)
            {
                return aEndOfFrame;
            }
            if (aEndOfFrame || EngineHost.mFrame < mResumeFrame)
            {
                return false;
            }
            // A yielded Coroutine counts as a one-frame wait, so the caller resumes on the next
            // frame instead of waiting, as in Unity, for the inner coroutine to finish.
            return !(mWait is WaitForSeconds) || EngineHost.mTime >= mResumeTime - 1e-6;
        }

        internal void Step()
        {
            try
            {
                if (!mRoot.MoveNext())
                {
                    EngineHost.mCoroutines.Remove(this);
                    return;
                }
                mWait = mRoot.Current;
                mResumeFrame = EngineHost.mFrame + 1;
                if (mWait is WaitForSeconds lSeconds)
                {
                    mResumeTime = EngineHost.mTime + lSeconds.mSeconds;
                }
            }
            catch (Exception lException)
            {
                EngineHost.Report(lException, mOwner.GetType().Name + " coroutine");
                EngineHost.mCoroutines.Remove(this);
            }
        }
    }
}
