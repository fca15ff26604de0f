// Stand-in for Unity's Java bridge: a Java class name resolves to the device stand-in class of the
// same full name (Device.cs), called through reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string aMessage) : base(aMessage)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private static readonly List<object> mRawObjects = new List<object>();
        internal readonly Type mType;
        internal readonly object mObject;

        public AndroidJavaObject(string aClassName, params object[] aArgs)
        {
            mType = FindClass(aClassName);
            mObject = Activator.CreateInstance(mType, Unwrap(aArgs));
        }

        internal AndroidJavaObject(Type aType, object aObject)
        {
            mType = aType;
            mObject = aObject;
        }

        internal static Type FindClass(string aClassName)
        {
            Type lType = typeof(AndroidJavaObject).Assembly.GetType(aClassName);
            if (lType == null)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + aClassName);
            }
            return lType;
        }

        private static object[] Unwrap(object[] aArgs)
        {
            return aArgs.Select(lArg => lArg is AndroidJavaObject lObject ? lObject.mObject : lArg).ToArray();
        }

        /// <summary>
        /// Calls the method of that name and argument count; a Java-style name such as toString
        /// also finds its C# twin. What the method throws becomes an AndroidJavaException.
        /// </summary>
        private object Invoke(bool aStatic, string aMethodName, object[] aArgs)
        {
            BindingFlags lFlags = BindingFlags.Public | (aStatic ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo lMethod = mType.GetMethods(lFlags).Where(lCandidate => lCandidate.GetParameters().Length == aArgs.Length)
                .OrderBy(lCandidate => lCandidate.Name == aMethodName ? 0 : 1)
                .FirstOrDefault(lCandidate => string.Equals(lCandidate.Name, aMethodName, StringComparison.OrdinalIgnoreCase));
            if (lMethod == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + aMethodName);
            }
            try
            {
                return lMethod.Invoke(aStatic ? null : mObject, Unwrap(aArgs));
            }
            catch (TargetInvocationException lException)
            {
                throw new AndroidJavaException(lException.InnerException.GetType().Name + ": " + lException.InnerException.Message);
            }
        }

        private static T Convert<T>(object aValue)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return aValue == null ? default(T) : (T)(object)new AndroidJavaObject(aValue.GetType(), aValue);
            }
            return (T)aValue;
        }

        private object Field(bool aStatic, string aName)
        {
            BindingFlags lFlags = BindingFlags.Public | (aStatic ? BindingFlags.Static : BindingFlags.Instance);
            return mType.GetField(aName, lFlags).GetValue(aStatic ? null : mObject);
        }

        public void Call(string aMethodName, params object[] aArgs)
        {
            Invoke(false, aMethodName, aArgs);
        }

        public T Call<T>(string aMethodName, params object[] aArgs)
        {
            return Convert<T>(Invoke(false, aMethodName, aArgs));
        }

        public void CallStatic(string aMethodName, params object[] aArgs)
        {
            Invoke(true, aMethodName, aArgs);
        }

        public T Get<T>(string aFieldName)
        {
            return Convert<T>(Field(false, aFieldName));
        }

        public T GetStatic<T>(string aFieldName)
        {
            return Convert<T>(Field(true, aFieldName));
        }

        /// <summary>
        /// A handle that AndroidJNIHelper turns back into the object; zero for a null reference.
        /// </summary>
        public IntPtr GetRawObject()
        {
            if (mObject == null)
            {
                return IntPtr.Zero;
            }
            // Each call stores the object again and hands out its list position plus one, so the
            // first handle is 1; Unity instead returns the JNI reference itself.
            mRawObjects.Add(mObject);
            return new IntPtr(mRawObjects.Count);
        }

        internal static object FromRaw(IntPtr aRaw)
        {
            return mRawObjects[aRaw.ToInt32() - 1];
        }

        /// <summary>
        /// Releases nothing in this stub; Unity's Dispose frees the Java reference the object
        /// holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string aClassName) : base(FindClass(aClassName), null)
        {
        }
    }

    /// <summary>
    /// A C# object that Java calls back: the device calls its methods by name.
    /// </summary>
    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored here, whereas Unity uses it to have Java see the proxy as
        /// that interface.
        /// </summary>
        public AndroidJavaProxy(string aJavaInterface)
        {
        }

        public virtual AndroidJavaObject Invoke(string aMethodName, object[] aArgs)
        {
            GetType().GetMethod(aMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, aArgs);
            // Always null, so the called method's result never reaches the caller, unlike Unity,
            // which converts and returns it.
            return null;
        }
    }

    public static class AndroidJNIHelper
    {
        public static T ConvertFromJNIArray<T>(IntPtr aArray)
        {
            return (T)AndroidJavaObject.FromRaw(aArray);
        }
    }
}
