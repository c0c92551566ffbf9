/*
 * Stores string key-value pairs in a binary file and offers typed accessors that keep ints, bools
 * and floats as text. All values sit in a static dictionary that is filled by Start or by the
 * first get or set, and each set rewrites the whole file at once. The file holds a 32-bit count
 * followed by that many key and value pairs in BinaryWriter's length-prefixed string format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Save : SingletonBehaviour<Save>
{
    /// <summary>
    /// Static and shared by all instances. It is null until Load runs, on Start or the first get or
    /// set.
    /// </summary>
    private static Dictionary<string, string> data;

    private void Start()
    {
        Load();
    }

    private static string GetSaveFilePath()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the path comes from the current activity's getFilesDir through JNI; other
            // platforms use persistentDataPath.
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var currentActivity =
                       unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    return currentActivity.Call<AndroidJavaObject>("getFilesDir")
                               .Call<string>("getAbsolutePath") +
                           "/" + SAVE_FILE_NAME;
                }
            }
        }

        return Application.persistentDataPath + "/" + SAVE_FILE_NAME;
    }

    public static string GetString(string id)
    {
        if (data == null)
        {
            Load();
        }

        var result = "";
        // TryGetValue sets the out value to null for a missing key, overwriting the "" above, so a
        // missing key returns null.
        data.TryGetValue(id, out result);
        return result;
    }

    public static void SetString(string id, string value)
    {
        if (data == null)
        {
            Load();
        }

        data[id] = value;
        Persist();
    }

    public static int GetInt(string id)
    {
        // Throws on a missing key (null) or on text that is not an integer.
        return int.Parse(GetString(id));
    }

    public static int GetInt(string id, int defaultValue)
    {
        try
        {
            return GetInt(id);
        }
        catch
        {
            // Any parse failure returns the default; a missing key or "abc" both give
            // defaultValue.
            return defaultValue;
        }
    }

    public static void SetInt(string id, int value)
    {
        SetString(id, value.ToString());
    }

    public static bool GetBool(string id)
    {
        // There is no default overload for bools, so a missing key throws here.
        return bool.Parse(GetString(id));
    }

    public static void SetBool(string id, bool value)
    {
        SetString(id, value.ToString());
    }

    public static float GetFloat(string id)
    {
        return float.Parse(GetString(id));
    }

    public static float GetFloat(string id, float defaultValue)
    {
        try
        {
            return GetFloat(id);
        }
        catch
        {
            return defaultValue;
        }
    }

    public static void SetFloat(string id, float value)
    {
        // Always six decimals: 1.5f is stored as "1.500000".
        SetString(id, value.ToString("0.000000"));
    }

    private static void Persist()
    {
        // File.Create truncates, so the file always holds exactly the current dictionary; null
        // values are written as empty strings.
        using (var writer = new BinaryWriter(File.Create(GetSaveFilePath())))
        {
            writer.Write(data.Count);
            foreach (var pair in data)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value ?? string.Empty);
            }
        }
    }

    private static void Load()
    {
        if (File.Exists(GetSaveFilePath()))
        {
            using (var reader = new BinaryReader(File.Open(GetSaveFilePath(), FileMode.Open)))
            {
                var count = reader.ReadInt32();
                var loaded = new Dictionary<string, string>();
                // Duplicate keys keep the last value; if the file ends before count pairs, reading
                // throws and data keeps its earlier value because it is assigned only after the
                // loop.
                for (var i = 0; i < count; i++)
                {
                    var key = reader.ReadString();
                    loaded[key] = reader.ReadString();
                }

                data = loaded;
            }

            return;
        }

        Debug.Log("No old save file found");
        data = new Dictionary<string, string>();
    }

    private static readonly string SAVE_FILE_NAME = "game.sav";

    public static void Delete()
    {
        if (File.Exists(GetSaveFilePath()))
        {
            File.Delete(GetSaveFilePath());
        }

        // The file is gone by now, so Load resets data to an empty dictionary.
        Load();
    }
}
