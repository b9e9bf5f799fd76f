/*
 * Parses a sectioned key=value text file once, in the constructor, into a two-level dictionary of
 * section to key to value, and answers every lookup from that in-memory copy, so later changes to
 * the file are not seen. Lines starting with ; or # are skipped. GetStringProperty underlies the
 * list, int, bool and key-prefix value lookups, so they share its empty-string result for missing
 * entries and its expansion of a leading %key% reference to another key of the same section.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WordChallenge.CommonUtility
{
    class IniFileReader : TextReader
    {
        /// <summary>
        /// Both levels use the default case-sensitive comparison, so [Main] and [main] are separate
        /// sections. The field is never reassigned, but GetStringProperty writes expanded values
        /// back into it.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// 创建一个IniFile类实例
        /// 此实例可以访问指定的INI文件
        /// 如果指定的文件不存在
        ///     那么此类不会有任何数据
        /// </summary>
        /// <param name="path">INI文件的路径</param>
        public IniFileReader(string path)
        {
            // 检测路径
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            // 如果文件不存在
            // 那么就不读取
            // 那么此实例将没有任何数据
            if (!File.Exists(path))
            {
                // A missing file is not an error: the object stays empty and every lookup gives
                // its not-found result.
                return;
            }

            // 读取配置文件
            ReadConfigFile(path);
        }

        /// <summary>
        /// A key line is stored only after a section header has been seen, so lines before the
        /// first header are dropped. A repeated header continues the same section, and a repeated
        /// key keeps its last value.
        /// </summary>
        private void ReadConfigFile(string path)
        {
            const string pairFlag = "=";

            // 读取所有行数据
            string[] lines = File.ReadAllLines(path);

            // 声明记录当前节名的变量
            // 默认情况下，当前节名为null
            // 遇到节时才开始逐个记录
            string currentSection = null;

            //迭代每行数据
            foreach (string iterateLine in lines)
            {
                //去除行前后的空白符
                string line = iterateLine.Trim();

                //如果不是空行
                //如果不是注释行
                if (!line.StartsWith(";") && !line.StartsWith("#"))
                {
                    //如果找到了新节点
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // currentSection变量用来记录当前被迭代到的节名
                        // 去除方括号
                        currentSection = line.Substring(1, line.Length - 2);

                        // 去除空白符
                        currentSection = currentSection.Trim();
                    }
                    else // 找到非节行，真正有用的数据行
                    {
                        // Key值与Value值
                        // Key 为键 - 在一组配置中此属性名必须唯一
                        // Value 为值 - 与键对应的数据
                        // 格式为: Key=Value

                        string[] keyPair = line.Split(new string[] { pairFlag }, StringSplitOptions.RemoveEmptyEntries);
                        // A blank line splits into zero parts and is skipped. A line without =,
                        // such as "abc", or "a=" gives one part and becomes a key with an empty
                        // value. "path = a=b" splits into three parts, yet the value is everything
                        // after the first =, so it becomes "a=b" once trimmed.
                        if (keyPair.Length > 0)
                        {
                            // Value允许为空，只要其后有等号即可
                            string valueString = string.Empty;

                            // 若确实有值
                            if (keyPair.Length > 1)
                            {
                                // 找到等于号的位置
                                valueString = line.Substring(line.IndexOf(pairFlag) + 1);
                            }

                            //已经找到了节，确保字典实例化
                            if (null != currentSection)
                            {
                                if (!_data.ContainsKey(currentSection))
                                {
                                    _data[currentSection] = new Dictionary<string, string>();
                                }

                                // 提取键名
                                string key = keyPair[0].Trim();

                                // 去除值前后空白符
                                // trim the start and end spaces
                                if (!string.IsNullOrEmpty(valueString))
                                {
                                    // Key and value are both trimmed, so "name = Tom " stores key
                                    // "name" with value "Tom".
                                    valueString = valueString.Trim();
                                }

                                // 将找到的键值添加进来，允许其值为空
                                _data[currentSection][key] = valueString;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 返回指定节名下的键-值字典
        /// 若指定的节名不存在
        ///     则返回null
        ///     记住返回null而不是空字典
        /// </summary>
        /// <param name="name">节名</param>
        /// <returns>键-值字典</returns>
        /// 
        public Dictionary<string, string> this[string name]//索引器
        {
            // Returns the stored inner dictionary itself, not a copy, so changes made through it
            // affect later lookups.
            get
            {
                //如果字典中包含节
                if (_data.ContainsKey(name))
                {
                    //返回当前节名下的键-值字典
                    return _data[name];
                }
                else
                {
                    //找不到节名
                    //返回null
                    return null;
                }
            }
        }

        /// <summary>
        /// 返回指定键名相关的Value值
        /// 在section节内查找
        /// 
        /// 该方法支持变量引用
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetStringProperty(string section, string key)
        {
            // A missing section or key gives an empty string, so an absent key and an empty value
            // look alike to callers.
            if ((null != _data) && _data.ContainsKey(section) && _data[section].ContainsKey(key))//添加key的查询
            {
                string rawValue = _data[section][key];

                //是否是变量引用
                string placeHolder, realKey;
                // Example: with root=C:\app and dir=%root%\data in one section, GetVariant gives
                // placeholder "%root%" and realKey "root", and dir reads as C:\app\data. Every
                // occurrence of the placeholder is replaced, the referred value is inserted as
                // stored without expanding it in turn, and the result is written back so later
                // calls return it directly. If realKey is absent from the section the whole value
                // reads as empty.
                if (GetVariant(rawValue, out placeHolder, out realKey))
                {
                    // 是变量引用
                    // 取出%%中间的字符串作为被引用键名

                    // 若在同一节中存在被引用的键
                    if (_data[section].ContainsKey(realKey))//添加realkey的查询
                    {
                        // 取出与被引用键名对应的值
                        string referredKeyValue = _data[section][realKey];

                        // 将%xxx%替换为被引用键值
                        rawValue = rawValue.Replace(placeHolder, referredKeyValue);

                        // 更新字典
                        _data[section][key] = rawValue;

                        // 返回结果
                        return rawValue;
                    }
                    else // 若在同一节中找不到被引用的键
                    {
                        // 返回空字符串
                        return string.Empty;
                    }
                }
                else // 若不是变量引用
                {
                    // 直接返回键值
                    return rawValue;
                }
            }
            else
            {
                //没有此节名或键名
                //返回空
                return string.Empty;
            }
        }

        /// <summary>
        /// The closing % is searched from index 1, so the opening one is not matched again. "%%"
        /// gives placeholder "%%" and an empty realKey, and "%abc", with no second %, is not a
        /// reference.
        /// </summary>
        private bool GetVariant(string rawValue, out string placeHolder, out string realKey)
        {
            if (!string.IsNullOrEmpty(rawValue) && rawValue.StartsWith("%"))
            {
                int iEndPos = rawValue.IndexOf('%', 1);
                if (iEndPos > 0)
                {
                    // value = %key%
                    placeHolder = rawValue.Substring(0, iEndPos + 1);
                    realKey = rawValue.Substring(1, iEndPos - 1);
                    return true;
                }
            }

            // not a valid variant
            placeHolder = realKey = string.Empty;
            return false;
        }

        /// <summary>
        /// 按照指定的分隔符解析为字符串列表
        /// 返回指定键相关的Value值
        /// 在section节内查找
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="delimeter"></param>
        /// <returns></returns>
        public List<string> GetListProperty(string section, string key, string delimeter)
        {
            // An empty or missing value gives null, not an empty list. Empty pieces are dropped
            // but pieces are not trimmed: "a,, b" split on "," gives "a" and " b".
            string unsplitValue = GetStringProperty(section, key);
            if (string.IsNullOrEmpty(unsplitValue))
            {
                return null;
            }
            string[] splitValues = unsplitValue.Split(new string[] { delimeter }, StringSplitOptions.RemoveEmptyEntries);
            return new List<string>(splitValues);
        }

        /// <summary>
        /// 返回指定键名相关的int整形值
        /// 在section节内查找
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetIntProperty(string section, string key)
        {
            // A missing key gives an empty string, which int.Parse rejects with FormatException;
            // values outside the int range raise OverflowException.
            string stringValue = GetStringProperty(section, key);
            return int.Parse(stringValue);
        }

        /// <summary>
        /// 返回指定键名相关的bool值
        /// 在section节内查找
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetBoolProperty(string section, string key)
        {
            // bool.Parse accepts only true or false, in any letter case; "1", "yes" or a missing
            // key throw FormatException.
            string stringValue = GetStringProperty(section, key);
            return bool.Parse(stringValue);
        }

        /// <summary>
        /// 返回指定节名下所有键名的列表
        /// 若节名不存在
        ///      返回Null
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public List<string> GetKeys(string section)
        {
            //定义字典
            Dictionary<string, string> dict = null;

            // 返回节中的所有键值
            if (_data.TryGetValue(section, out dict))
            {
                // A new list, so callers may change it without touching the stored keys; a missing
                // section gives null.
                return new List<string>(_data[section].Keys);
            }
            //没有找到节
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取所有的节名
        /// </summary>
        /// <returns></returns>
        public List<string> GetSections()
        {
            // Only sections that held at least one key line appear, because ReadConfigFile creates
            // a section entry only when it stores a key.
            return new List<string>(_data.Keys);
        }

        /// <summary>
        /// 获取指定节名中拥有指定前缀的键名的所有属性
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="keyPrefix">主键名</param>
        /// <returns></returns>
        public List<string> GetProperties(string section, string keyPrefix)
        {
            // Collects the values, not the keys, of keys starting with keyPrefix, leaving out
            // empty or whitespace-only values; each goes through GetStringProperty, so references
            // are expanded and cached. A missing section gives an empty list.
            List<string> properties = new List<string>();
            List<string> keys = this.GetKeys(section);
            if (keys != null)
            {
                foreach (string key in keys)
                {
                    if (key.StartsWith(keyPrefix))
                    {
                        string val = this.GetStringProperty(section, key);
                        if (val != null && !string.IsNullOrEmpty(val.Trim()))
                        {
                            properties.Add(val);
                        }
                    }
                }
            }
            return properties;
        }

        /// <summary>
        /// 获取指定节名中拥有指定前缀的键名
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="keyPrefix">键名前缀</param>
        /// <returns></returns>
        public List<string> GetKeys(string section, string keyPrefix)
        {
            // Unlike GetKeys(section), a missing section gives an empty list rather than null.
            List<string> subKeys = new List<string>();
            List<string> keys = this.GetKeys(section);
            if (keys != null)
            {
                foreach (string key in keys)
                {
                    if (key.StartsWith(keyPrefix))
                    {
                        subKeys.Add(key);
                    }
                }
            }
            return subKeys;
        }
    }//class
}
