// Stand-in for Unity's value types and static services: vectors, colours, time, random, input,
// application, screen and log.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float aX, float aY)
        {
            x = aX;
            y = aY;
        }

        public static implicit operator Vector3(Vector2 aVector)
        {
            return new Vector3(aVector.x, aVector.y);
        }

        public static implicit operator Vector2(Vector3 aVector)
        {
            return new Vector2(aVector.x, aVector.y);
        }
    }

    /// <summary>
    /// The depth is not kept: nothing reads it.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;

        public static readonly Vector3 zero = new Vector3(0, 0);

        public Vector3(float aX, float aY)
        {
            x = aX;
            y = aY;
        }
    }

    /// <summary>
    /// Nothing reads a sprite's rectangle, so none of it is kept.
    /// </summary>
    public struct Rect
    {
        public Rect(float aX, float aY, float aWidth, float aHeight)
        {
        }
    }

    /// <summary>
    /// Only the alpha is kept: the host shows a faded picture, nothing reads the hue.
    /// </summary>
    public struct Color
    {
        public float a;

        public static readonly Color white = new Color(1, 1, 1);
        public static readonly Color black = new Color(0, 0, 0);
        public static readonly Color green = new Color(0, 1, 0);

        public Color(float aR, float aG, float aB, float aA = 1)
        {
            a = aA;
        }
    }

    public struct Color32
    {
        private readonly byte mAlpha;

        public Color32(byte aR, byte aG, byte aB, byte aA)
        {
            mAlpha = aA;
        }

        public static implicit operator Color(Color32 aColor)
        {
            return new Color(1, 1, 1, aColor.mAlpha / 255f);
        }
    }

    public static class Random
    {
        private static System.Random mRandom = new System.Random();

        public static void InitState(int aSeed)
        {
            mRandom = new System.Random(aSeed);
        }

        /// <summary>
        /// The top is left out; an empty range gives the bottom, as in Unity.
        /// </summary>
        public static int Range(int aMin, int aMax)
        {
            return aMin < aMax ? mRandom.Next(aMin, aMax) : aMin;
        }

        public static float Range(float aMin, float aMax)
        {
            return aMin + (float)mRandom.NextDouble() * (aMax - aMin);
        }
    }

    public static class Debug
    {
        public static void Log(object aMessage)
        {
            Console.Error.WriteLine(aMessage);
        }
    }

    public static class Screen
    {
        public static int width = 720;
    }

    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>
        /// The scene is swapped at the end of the frame.
        /// </summary>
        public static void LoadLevel(string aName)
        {
            EngineHost.mPendingLevel = aName;
        }

        public static void Quit()
        {
            Console.WriteLine("app: quit");
            EngineHost.mIsQuit = true;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Keys and the one finger that the host feeds.
    /// </summary>
    public static class Input
    {
        internal static KeyCode mPendingKey;
        internal static KeyCode mKey;
        internal static Touch mTouch;
        internal static bool mTouching;

        internal static void BeginFrame()
        {
            mKey = mPendingKey;
            mPendingKey = KeyCode.None;
        }

        internal static void EndFrame()
        {
            mKey = KeyCode.None;
            if (mTouch.phase == TouchPhase.Began)
            {
                mTouch.phase = TouchPhase.Stationary;
            }
            else if (mTouch.phase == TouchPhase.Ended)
            {
                mTouching = false;
            }
        }

        public static bool anyKey
        {
            get { return mKey != KeyCode.None; }
        }

        public static bool GetKey(KeyCode aKey)
        {
            return aKey != KeyCode.None && mKey == aKey;
        }

        public static bool GetKeyDown(KeyCode aKey)
        {
            return GetKey(aKey);
        }

        public static int touchCount
        {
            get { return mTouching ? 1 : 0; }
        }

        public static Touch GetTouch(int aIndex)
        {
            return mTouch;
        }
    }
}
