using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Lazily created singleton with no locking; every read and write opens, parses and rewrites the
/// whole XML file, so nothing is cached between calls.
/// </summary>
public class UserDefault {
    private static UserDefault _instance;
    public UserDefault() { }

    public static UserDefault shared() {
        if (_instance == null) {
            _instance = new UserDefault();
        }

        return _instance;
    }

    ///<summary>
    ///更改本地存储的值
    ///</summary>
    ///<param name="key">Key.</param>
    ///<param name="value" >Value.</param>
    private void setValue(string key, string value) {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        // The path is relative, with no leading slash, so it resolves against the process working
        // directory rather than the filesystem root.
        string xmlPath = "data/data/" + Application.identifier + "/files/" + "UserDefault" + ".xml";
        //判断UserDefault.xml文件是否存在  
        //如果不存在，就先新建一个  
        if (!File.Exists(xmlPath)) {
            //创建xml文件  
            XElement xmlFile = new XElement(new XElement("userDefaultRoot"));
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.Encoding = new System.Text.UTF8Encoding(false);//xml文件的编码格式  
            setting.Indent = true;
            // The file is only created when missing, in a folder made if it is missing too. If it
            // cannot be written, this throws outside the try below and reaches the caller.
            Directory.CreateDirectory(Path.GetDirectoryName(xmlPath));
            XmlWriter xmlWriter = XmlWriter.Create(xmlPath, setting);
            xmlFile.Save(xmlWriter);
            xmlWriter.Flush();
            xmlWriter.Close();
        }

        // Any failure while loading, selecting or saving is swallowed, so a failed write leaves
        // the old value and gives no signal.
        try {
            //将xml加入内存  
            xmlDoc.Load(xmlPath);
            //选中root节点  
            XmlElement root = xmlDoc.DocumentElement;
            //选择key节点  
            XmlNode node = root.SelectSingleNode(key);

            //更改节点  
            if (node != null) {
                node.InnerText = value;
            } else {
                //当节点不存在时调用  
                //创建一个新节点  
                XmlNode subNode = xmlDoc.CreateNode(XmlNodeType.Element, key, string.Empty);
                //设置节点的值  
                subNode.InnerText = value;
                //添加该节点  
                root.AppendChild(subNode);
            }

            //添加到xml文件中  
            xmlDoc.Save(xmlPath);
        } catch (Exception) {
        }
    }


    ///<summary>
    ///根据key获取value
    ///</summary>
    ///<returns>The value.</returns>
    ///<param name="key">Key.</param>
    ///如果不存在，则返回异常
    private string getValue(string key) {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        string xmlPath = "data/data/" + Application.identifier + "/files/" + "UserDefault" + ".xml";
        // A missing file, unreadable XML or absent key all end at the same "not found" exception
        // below; callers cannot tell them apart.
        try {
            //将Xml文件加入内存中  
            xmlDoc.Load(xmlPath);
            //选中root节点  
            XmlElement root = xmlDoc.DocumentElement;
            //根据key筛选节点信息  
            XmlNode node = root.SelectSingleNode(key);

            //对筛选结果是否为空进行判断  
            if (node != null) {
                return node.InnerText;
            }
        } catch (Exception) {
        }

        // The typed getters rely on this throw to fall back to their default value.
        throw new Exception("not found");
    }

    /// <summary>
    /// 根据KEY获取存储值
    /// </summary>
    /// <param name="pKey">KEY（可以理解为变量名字）</param>
    /// <param name="defaultValue">默认值（当在查找存储值的时候找不到，就返回一个默认值）</param>
    /// <returns>value</returns>
    public bool getBoolForKey(string pKey, bool defaultValue) {
        try {
            string oRet = getValue(pKey);
            // Values are stored through Convert.ToString, so a bool round-trips as "True" or
            // "False". Text that fails to convert also yields the default value.
            return Convert.ToBoolean(oRet);
        } catch (Exception) {
        }
        //防止,在得到pKey键 对应的 data的时候，由于pKey不存在，程序会弹出异常  
        return defaultValue;//这样，只要不出现异常，就有一个返回值  
    }

    /// <summary>
    /// method that gets the value of the KEY as an int
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="defaultValue">default value</param>
    public int getIntegerForKey(string pKey, int defaultValue) {
        try {
            string oRet = getValue(pKey);
            return Convert.ToInt32(oRet);
        } catch (Exception) {
        }
        //防止,在得到pKey键 对应的 data的时候，由于pKey不存在，程序会弹出异常  
        return defaultValue;//这样，只要不出现异常，就有一个返回值  
    }

    /// <summary>
    /// method that gets the value of the KEY as a float
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="defaultValue">default value</param>
    public float getFloatForKey(string pKey, float defaultValue) {
        try {
            string oRet = getValue(pKey);
            // Float and double are written and parsed with the current culture. A file written
            // under a comma-decimal locale and read under another can fail to parse, or can parse
            // to a different number.
            return Convert.ToSingle(oRet);
        } catch (Exception) {
        }
        //防止,在得到pKey键 对应的 data的时候，由于pKey不存在，程序会弹出异常  
        return defaultValue;//这样，只要不出现异常，就有一个返回值  
    }

    /// <summary>
    /// method that gets the value of the KEY as a double
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="defaultValue">default value</param>
    public double getDoubleForKey(string pKey, double defaultValue) {
        try {
            string oRet = getValue(pKey);
            return Convert.ToDouble(oRet);
        } catch (Exception) {
        }
        //防止,在得到pKey键 对应的 data的时候，由于pKey不存在，程序会弹出异常  
        return defaultValue;//这样，只要不出现异常，就有一个返回值  
    }

    /// <summary>
    /// method that sets the given value of the KEY as a bool
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="value">value</param>
    public void setBoolForKey(string pKey, bool value) {
        setValue(pKey, Convert.ToString(value));
    }

    /// <summary>
    ///  method that sets the given value of the KEY as a int
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="value">value</param>
    public void setIntegerForKey(string pKey, int value) {
        setValue(pKey, Convert.ToString(value));
    }

    /// <summary>
    ///  method that sets the given value of the KEY as a float
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="value">value</param>
    public void setFloatForKey(string pKey, float value) {
        setValue(pKey, Convert.ToString(value));
    }

    /// <summary>
    ///  method that sets the given value of the KEY as a double
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="value">value</param>
    public void setDoubleForKey(string pKey, double value) {
        setValue(pKey, Convert.ToString(value));
    }

    /// <summary>
    ///  method that sets the given value of the KEY as a string
    /// </summary>
    /// <param name="pKey">KEY</param>
    /// <param name="value">value</param>
    public void setStringForKey(string pKey, string value) {
        // A null value becomes an empty string, so the key then exists with empty text, and the
        // numeric getters fall back to their defaults for it.
        setValue(pKey, Convert.ToString(value));
    }
}
