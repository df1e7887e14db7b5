/*
 * Static text-file helpers that log failures to the Unity console and return false or null instead
 * of throwing. Two probes try a fixed list of extensions so callers can pass a path without its
 * suffix. Each method opens its own FileStream, wraps it in a reader or writer, and closes both
 * before returning. The only state they share is the read-only extension table.
 */
using UnityEngine;
using System;
using System.IO;

public static class FileTools
{
    /// <summary>
    /// Overwrites the file. OpenOrCreate keeps an existing file, so SetLength(0) truncates it
    /// first; without that, a shorter text would leave the old tail in place. Returns true only if
    /// writing and closing succeed, and on any exception it logs and returns false.
    /// </summary>
    public static bool SaveTextToFile(string _filePath, string _text)
    {
        bool ret = false;
        FileStream fileStream = null;
        TextWriter textWriter = null;
        try
        {
            fileStream = File.Open(_filePath, FileMode.OpenOrCreate);
            fileStream.SetLength(0);
            textWriter = new StreamWriter(fileStream);
            textWriter.Write(_text);
            // Closing the writer flushes its buffered text into the stream before the stream
            // itself is closed.
            if (textWriter != null)
            {
                textWriter.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
            ret = true;
        }
        catch (Exception e)
        {
            Debug.Log(e);
            Debug.LogError("SaveTextToFile ERROR:" + _filePath);
            if (textWriter != null)
            {
                textWriter.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        return ret;
    }

    /// <summary>
    /// Works like SaveTextToFile but moves the position to the end, so new text follows the
    /// existing content. A missing file is created. The error message reuses the save method's
    /// wording.
    /// </summary>
    public static bool AppendTextToFile(string _filePath, string _text)
    {
        bool ret = false;
        FileStream fileStream = null;
        TextWriter textWriter = null;
        try
        {
            fileStream = File.Open(_filePath, FileMode.OpenOrCreate);
            fileStream.Position = fileStream.Length;
            textWriter = new StreamWriter(fileStream);
            textWriter.Write(_text);
            if (textWriter != null)
            {
                textWriter.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
            ret = true;
        }
        catch (Exception e)
        {
            Debug.Log(e);
            Debug.LogError("SaveTextToFile ERROR:" + _filePath);
            if (textWriter != null)
            {
                textWriter.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the whole file as a string, or null after logging if opening or reading fails.
    /// Because of OpenOrCreate, a missing path creates an empty file and returns an empty string,
    /// not null.
    /// </summary>
    public static string ReadTextFromFile(string _filePath)
    {
        string ret = null;
        FileStream fileStream = null;
        TextReader textReader = null;
        try
        {
            fileStream = File.Open(_filePath, FileMode.OpenOrCreate);
            textReader = new StreamReader(fileStream);
            ret = textReader.ReadToEnd();
            if (textReader != null)
            {
                textReader.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            Debug.LogError("ReadTextToFile ERROR:" + _filePath);
            if (textReader != null)
            {
                textReader.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        return ret;
    }

    /// <summary>
    /// Suffixes are tried in this order, and the first path that exists wins.
    /// </summary>
    readonly static string[] ConfigFileExt = { ".txt", ".xml", ".json", ".lua", "" };
    /// <summary>
    /// Returns the text of the first existing file among _filePath plus each suffix, so "cfg" finds
    /// "cfg.txt" before "cfg.json". Returns null when none exists, or after logging an exception.
    /// </summary>
    public static string ReadTextFromFileIgnoreSuffix(string _filePath)
    {
        string ret = null;
        FileStream fileStream = null;
        TextReader textReader = null;
        try
        {
            for (int i = 0; i < ConfigFileExt.Length; i++)
            {
                string path = _filePath + ConfigFileExt[i];
                if (File.Exists(path))
                {
                    fileStream = File.Open(path, FileMode.OpenOrCreate);
                    break;
                }
            }
            if (fileStream != null)
            {
                textReader = new StreamReader(fileStream);
                ret = textReader.ReadToEnd();
            }
            if (textReader != null)
            {
				textReader.Close();
			}
			if (fileStream != null)
			{
				fileStream.Close();
			}
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            if (textReader != null)
            {
                textReader.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        return ret;
    }

    public static bool IsFileExist(string filePath)
    {
        return File.Exists(filePath);
    }

    /// <summary>
    /// True if any suffixed variant exists. It checks the same order as
    /// ReadTextFromFileIgnoreSuffix but opens nothing.
    /// </summary>
    public static bool IsFileExistIgnoreSuffix(string filePath)
    {
        bool ret = false;
        for (int i = 0; i < ConfigFileExt.Length; i++)
        {
            string path = filePath + ConfigFileExt[i];
            if (File.Exists(path))
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Overwrites toPath if it exists. Unlike the other helpers, it lets exceptions propagate to
    /// the caller.
    /// </summary>
    public static void CopyFile(string fromPath, string toPath)
    {
        File.Copy(fromPath, toPath, true);
    }
}
