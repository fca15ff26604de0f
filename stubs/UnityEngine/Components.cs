// Stand-in for Unity's assets and built-in components: textures, sprites, audio, 2D physics,
// camera, animator, Resources, PlayerPrefs and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int aWidth, int aHeight)
        {
            width = aWidth;
            height = aHeight;
        }

        /// <summary>
        /// Takes the size from a PNG header; false for anything else.
        /// </summary>
        public bool LoadImage(byte[] aData)
        {
            // Only PNG is accepted and no pixels are kept, unlike Unity, which also decodes JPG
            // data into the texture.
            if (aData == null || aData.Length < 24 || aData[1] != 'P' || aData[2] != 'N' || aData[3] != 'G')
            {
                return false;
            }
            width = aData[16] << 24 | aData[17] << 16 | aData[18] << 8 | aData[19];
            height = aData[20] << 24 | aData[21] << 16 | aData[22] << 8 | aData[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D aTexture, Rect aRect, Vector2 aPivot)
        {
            // The rect and pivot are ignored, whereas Unity cuts the sprite from that rect of the
            // texture.
            return new Sprite { texture = aTexture, name = aTexture.name };
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The speaker: prints what it plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// A plain field that stays true until Stop, whereas Unity's is read-only and turns false
        /// when a non-looping clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: play " + clip.name + (loop ? " (loop)" : string.Empty));
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("sound: stop");
        }

        public void PlayOneShot(AudioClip aClip)
        {
            Console.WriteLine("sound: one shot " + aClip.name);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// Nothing moves here; the host raises the contacts.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool OverlapPoint(Vector2 aPoint)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override bool OverlapPoint(Vector2 aPoint)
        {
            Vector3 lCentre = transform.position;
            // The collider's offset and the object's scale and rotation are ignored, which Unity
            // takes into account.
            return Math.Abs(aPoint.x - lCentre.x) <= size.x / 2 && Math.Abs(aPoint.y - lCentre.y) <= size.y / 2;
        }
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 aPoint)
        {
            return EngineHost.ActiveObjects().SelectMany(lObject => lObject.GetComponents<Collider2D>())
                .Where(lCollider => lCollider.enabled && lCollider.OverlapPoint(aPoint)).ToArray();
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // The first active object with any Camera counts, whereas Unity picks an enabled
            // camera tagged MainCamera.
            get { return EngineHost.ActiveObjects().Select(lObject => lObject.GetComponent<Camera>()).FirstOrDefault(lCamera => lCamera != null); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 aPosition)
        {
            // Gives the point back unchanged, whereas Unity projects screen pixels into world
            // space.
            return aPosition;
        }
    }

    /// <summary>
    /// Keeps its bools; the host gives it clip events that send a message some time after a bool
    /// turns true, or after the object is activated (bool null).
    /// </summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> mBools = new Dictionary<string, bool>();
        private readonly List<Tuple<string, float, string>> mClipEvents = new List<Tuple<string, float, string>>();

        public void AddClipEvent(string aBool, float aSeconds, string aMessage)
        {
            mClipEvents.Add(Tuple.Create(aBool, aSeconds, aMessage));
        }

        public void SetBool(string aName, bool aValue)
        {
            bool lWas;
            mBools.TryGetValue(aName, out lWas);
            mBools[aName] = aValue;
            if (aValue && !lWas)
            {
                Schedule(aName);
            }
        }

        internal void Schedule(string aBool)
        {
            foreach (Tuple<string, float, string> lEvent in mClipEvents.Where(lEvent => lEvent.Item1 == aBool))
            {
                EngineHost.mClipEvents.Add(Tuple.Create(EngineHost.mTime + lEvent.Item2, this, lEvent));
            }
        }

        /// <summary>
        /// Left out when the animation has left the state since, as its bool tells.
        /// </summary>
        internal void Fire(Tuple<string, float, string> aEvent)
        {
            if (!mDestroyed && gameObject.activeInHierarchy && (aEvent.Item1 == null || mBools[aEvent.Item1]))
            {
                SendMessage(aEvent.Item3);
            }
        }

        internal override Component CloneFor(GameObject aObject)
        {
            Animator lClone = (Animator)base.CloneFor(aObject);
            lClone.mBools = new Dictionary<string, bool>(mBools);
            return lClone;
        }
    }

    /// <summary>
    /// A prefab the host registered, else the file Resources/path.* beside the program.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string aPath)
        {
            return Load(aPath, typeof(Object));
        }

        public static Object Load(string aPath, Type aType)
        {
            GameObject lPrefab;
            if (EngineHost.mPrefabs.TryGetValue(aPath, out lPrefab))
            {
                return lPrefab;
            }
            string lFolder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(aPath));
            string lFile = Directory.Exists(lFolder) ? Directory.GetFiles(lFolder, Path.GetFileName(aPath) + ".*").FirstOrDefault() : null;
            if (lFile == null)
            {
                return null;
            }
            string lName = Path.GetFileName(aPath);
            if (!lFile.EndsWith(".png"))
            {
                return new TextAsset { name = lName, text = File.ReadAllText(lFile) };
            }
            Texture2D lTexture = new Texture2D(2, 2) { name = lName };
            lTexture.LoadImage(File.ReadAllBytes(lFile));
            return aType == typeof(Sprite) ? Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f)) : lTexture;
        }
    }

    /// <summary>
    /// Kept in the file that the PLAYER_PREFS setting names (default playerprefs.txt), one key=value a line.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> mValues;

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt"; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (mValues == null)
                {
                    mValues = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(lLine => lLine.Split('=', 2)).ToDictionary(lPair => lPair[0], lPair => lPair[1])
                        : new Dictionary<string, string>();
                }
                return mValues;
            }
        }

        private static void Set(string aKey, string aValue)
        {
            Values[aKey] = aValue;
            // The file is rewritten on every set, whereas Unity keeps changes in memory until Save
            // or the application quits.
            File.WriteAllLines(FilePath, Values.Select(lPair => lPair.Key + "=" + lPair.Value));
        }

        public static int GetInt(string aKey, int aDefault = 0)
        {
            string lValue;
            return Values.TryGetValue(aKey, out lValue) ? int.Parse(lValue) : aDefault;
        }

        public static void SetInt(string aKey, int aValue)
        {
            Set(aKey, aValue.ToString());
        }
    }

    /// <summary>
    /// A web request sent to the server that the GAME_SERVER setting names, path and query kept,
    /// so that the game's own hosts are never reached. It is done when made.
    /// </summary>
    public class WWW
    {
        private static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public byte[] bytes = new byte[0];
        public string error;
        private readonly string mName;

        public WWW(string aUrl)
        {
            mName = Path.GetFileNameWithoutExtension(aUrl.Split('?')[0]);
            try
            {
                Uri lUri = new Uri(aUrl);
                if (lUri.IsFile)
                {
                    bytes = File.ReadAllBytes(lUri.LocalPath);
                    return;
                }
                string lServer = Environment.GetEnvironmentVariable("GAME_SERVER");
                if (string.IsNullOrEmpty(lServer))
                {
                    throw new InvalidOperationException("the GAME_SERVER setting is empty");
                }
                // The request blocks until it ends, whereas Unity's WWW works in the background
                // and is only done when isDone turns true.
                HttpResponseMessage lResponse = mClient.GetAsync(lServer.TrimEnd('/') + lUri.PathAndQuery).Result;
                if (!lResponse.IsSuccessStatusCode)
                {
                    error = (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
                }
                bytes = lResponse.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception lException)
            {
                error = lException.GetBaseException().Message;
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D lTexture = new Texture2D(2, 2) { name = mName };
                lTexture.LoadImage(bytes);
                return lTexture;
            }
        }

        public static string EscapeURL(string aText)
        {
            return WebUtility.UrlEncode(aText);
        }
    }
}
