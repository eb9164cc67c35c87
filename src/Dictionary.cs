/*
 * Loads a serialized word list, a SortedList from word to score, out of StreamingAssets and
 * exposes it statically. Start opens the data on the main thread, as a file or, when the path is a
 * URL, through WWW into memory, then hands the stream to a background thread that deserializes it.
 * Loaded reports completion under a lock; Dict should only be read after Loaded is true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

public class Dictionary : MonoBehaviour
{
    public string dictionary;
    static string path;
    static SortedList<string, int> dict;
    static bool loaded;
    static object lck;
    static Stream s;

    System.Collections.IEnumerator Start()
    {
        // Only the first instance loads; lck doubles as the done-once marker.
        if (lck == null)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            lck = new object();
            path = Path.Combine(Application.streamingAssetsPath, dictionary);
            loaded = false;

            Thread th = new Thread(Run);

            // Some platforms give the streaming assets path as a URL, which FileStream cannot
            // open.
            if (path.Contains("://"))
            {
                Debug.Log("loading www stream");
                WWW www = new WWW(path);
                yield return www;
                s = new MemoryStream(www.bytes);
            }
            else
            {
                s = new FileStream(path, FileMode.Open, FileAccess.Read);
            }

            th.Start();
        }
    }

    void Run()
    {
        try
        {
            Debug.Log("loading thread running");

            BinaryFormatter formatter = new BinaryFormatter();
            // The binder limits which types the formatter may create while reading the file.
            formatter.Binder = new DictionaryBinder();
            Debug.Log("deserializing");
            dict = (SortedList<string, int>)formatter.Deserialize(s);
            s.Close();

        lock (lck)
        {
            loaded = true;
        }

        Debug.Log("done loading");
        }
        catch (ThreadInterruptedException)
        {
        }
    }

    // only lets the word list's own collection, string and int types through
    class DictionaryBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the named type and returns it only if IsAllowed accepts it; for example
        /// SortedList&lt;string,int&gt; passes, while anything outside System.Collections.Generic
        /// throws and aborts Deserialize.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type t = Type.GetType(typeName + ", " + assemblyName);
            if (t != null && IsAllowed(t))
                return t;
            throw new SerializationException("unexpected type in dictionary: " + typeName);
        }

        static bool IsAllowed(Type t)
        {
            if (t.IsArray)
                return IsAllowed(t.GetElementType());
            if (t == typeof(string) || t == typeof(int))
                return true;
            if (t.Namespace != "System.Collections.Generic")
                return false;
            foreach (Type arg in t.GetGenericArguments())
                if (arg != typeof(string) && arg != typeof(int))
                    return false;
            return true;
        }
    }

    public static bool Loaded
    {
        get
        {
            lock (lck)
            {
                return loaded;
            }
        }
    }

    public static SortedList<string, int> Dict
    {
        get { return dict; }
    }
}
