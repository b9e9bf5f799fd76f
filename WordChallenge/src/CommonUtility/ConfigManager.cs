/*
 * Reads and writes single values of a sectioned key=value settings file at one fixed path. The
 * constructor makes sure the folder and the file exist, which SetValue relies on because
 * IniFileWriter reads the file before changing it. Each GetValue parses the whole file anew, and
 * each SetValue reads it, changes one entry in memory and rewrites the whole file in UTF-8; both
 * return 0 in every case.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.IO;


namespace WordChallenge.CommonUtility
{
    /*
     * ConfigManager类的对象用于读写合适类型的配置文件：
     * 
     * 1、[Section]
     *      Key = Value
     *      
     * 2、;Key = Value //";"开始的行为注释
     */
    class ConfigManager
    {
        private string _configFilePath;

        #region API函数的声明

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        #endregion

        /* 构造对象
         * configFilePath，配置文件名
         * bCreateNewFile，是否新建文件（已存在则清空）
         * 
         */
        public ConfigManager(string configFilePath, bool bCreateNewFile = false)
        {
            try
            {
                this._configFilePath = configFilePath;

                //如果文件夹不存在，则创建之
                if (!Directory.Exists(Path.GetDirectoryName(this._configFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(this._configFilePath));
                }

                // With bCreateNewFile false the writer opens in append mode, so an existing file
                // keeps its content and a missing one is created; with true an existing file is
                // truncated.
                StreamWriter aStreamWriter = new StreamWriter(this._configFilePath, !bCreateNewFile, Encoding.Unicode);
                aStreamWriter.Close();
            }
            catch
            {
            }
        }//function

        //读取配置文件
        //返回值：
        //      0：成功
        public int GetValue(string section, string key, ref string val)
        {
            // The reader parses the file in its constructor; a missing section or key leaves val
            // as an empty string, not null.
            IniFileReader aIniFileReader = new IniFileReader(this._configFilePath);
            val = aIniFileReader.GetStringProperty(section, key);
            aIniFileReader.Close();
            return 0;
        }//function

        /*写入配置文件	
         * 返回值：
         *		0：成功
         */
        public int SetValue(string section, string key, string val)
        {
            IniFileWriter aIniFileWriter = new IniFileWriter(this._configFilePath, Encoding.UTF8);
            aIniFileWriter.WriteItem(section, key, val);
            aIniFileWriter.Close();
            return 0;
        }//function
    }
}//namespace
