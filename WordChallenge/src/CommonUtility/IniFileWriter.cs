/*
 * Edits a sectioned key=value file by loading it into memory, changing entries there and writing
 * the whole file back. The constructor parses the file with the same rules as IniFileReader, so
 * the file must already exist; WriteItem changes only the in-memory dictionary; Flush, reached
 * through Close or Dispose, truncates the file and writes every section from the dictionary in the
 * chosen encoding. Comment lines, blank lines and entries before the first header are not written
 * back, since only parsed data is kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace WordChallenge.CommonUtility
{
    class IniFileWriter : TextWriter
    {
        private string IniFilePath;
        private Encoding FileEncoding;
        /// <summary>
        /// Flush writes sections and keys in this dictionary's enumeration order.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>>();

        public IniFileWriter(string path, Encoding encoding)
        {
            this.IniFilePath = path;
            this.FileEncoding = encoding;
            ReadConfigFile(path);
        }

        /// <summary>
        /// TextWriter requires this override; it reports the encoding Flush uses for the file.
        /// </summary>
        public override Encoding Encoding
        {
            get { return FileEncoding; }
        }

        /// <summary>
        /// Values are trimmed on load, so whitespace around a value is gone once Flush rewrites the
        /// file.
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
        /// 写入指定KeyName的Value
        /// 
        /// 注意：若Section不存在，会自动新建
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void WriteItem(string section, string key, string value)
        {
            //如果已存在同名的节
            if (_data.ContainsKey(section))
            {
                //写入键值
                _data[section][key] = value;
            }
            else
            {
                //如果不存在同名的节
                //则创建一个键值对字典
                Dictionary<string, string> newItem = new Dictionary<string, string>();
                // The section is new here, so neither Add call can meet a duplicate; an existing
                // key in an existing section is overwritten in the branch above.
                newItem.Add(key, value);

                //把键值对字典添加到整个数据存储字典中去
                _data.Add(section, newItem);
            }
        }

        /// <summary>
        /// Adds an empty section for a new name and leaves an existing one as it is; Flush writes
        /// an empty section as its header followed by a blank line.
        /// </summary>
        public void WriteItem(string section)
        {
            //如果已存在同名的节
            if (_data.ContainsKey(section))
            {

            }
            else
            {
                //如果不存在同名的节则创建一个键值对字典
                Dictionary<string, string> newItem = new Dictionary<string, string>();

                //把键值对字典添加到整个数据存储字典中去
                _data.Add(section, newItem);
            }
        }

        /// <summary>
        /// The dictionary reaches the file only through Flush, so changes stay in memory until
        /// Close, Dispose or Flush is called.
        /// </summary>
        public override void Close()
        {
            Flush();
            base.Close();
        }

        /// <summary>
        /// Disposing, as a using block does, writes the changes like Close.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Flush();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Append false truncates the file. Each section is written as a [name] line, its keys as
        /// key=value lines and one blank line; section Main with a=1 and b=2 becomes "[Main]",
        /// "a=1", "b=2", "". A value containing = reads back whole, because the parser takes
        /// everything after the first =.
        /// </summary>
        public override void Flush()
        {
            // 写入文件
            StreamWriter writer = new StreamWriter(IniFilePath, false, FileEncoding);
            foreach (KeyValuePair<string, Dictionary<string, string>> sectionPair in _data)
            {
                string sectionName = sectionPair.Key;
                //输出Section的名字
                writer.WriteLine("[{0}]", sectionName);

                //开始输出[Section]的内容
                foreach (KeyValuePair<string, string> keyPair in sectionPair.Value)
                {
                    string keyName = keyPair.Key;
                    string keyValue = keyPair.Value;
                    writer.WriteLine("{0}={1}", keyName, keyValue);
                }
                // 空行
                writer.WriteLine();
            }
            writer.Close();
        }
    }
}
