/*
 * Reads and writes one object per file with BinaryFormatter. Load gives null when the file is
 * missing; otherwise any open, read or deserialization error is rethrown after the stream is
 * closed.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class IFile
{
    /// <summary>
    /// 从本地读取文件
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <returns>返回的对象</returns>
    public static object Load(string path)
    {
        object obj = null;
        BinaryFormatter bf = new BinaryFormatter();
        FileStream sw = null;
        if (!File.Exists(path))
        {
            // A missing file returns null instead of throwing, so callers must treat null as
            // nothing saved.
            return null;
        }
        try
        {
            sw = File.Open(path, FileMode.Open, FileAccess.Read);
            obj = bf.Deserialize(sw);
        }
        catch
        {
            throw;
        }
        finally
        {
            if(sw!=null)
                sw.Close();
        }
        return obj;
    }

    /// <summary>
    /// 将文件存储在本地
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <param name="obj">想要存储的对象</param>
    public static void Save(string path, object obj)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream sw = null;
        try
        {
            string dir = Path.GetDirectoryName(path);
            // A bare file name has an empty directory part, so no folder is created for it.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // FileMode.Create overwrites an existing file, so each save replaces the previous
            // contents completely.
            sw = File.Open(path, FileMode.Create, FileAccess.Write);
            bf.Serialize(sw, obj);
        }
        catch
        {
            throw;
        }
        finally
        {
            if (sw != null)
                sw.Close();
        }
    }

}
