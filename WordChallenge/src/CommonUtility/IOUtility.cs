/*
 * Supplies folder paths: the roaming application-data folder with a fixed subfolder, the running
 * executable's directory, and a folder found by searching upward from this assembly's directory
 * for a named executable. Each value is computed again on every read; nothing is cached.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace WordChallenge.CommonUtility
{
    class IOUtility
    {
        #region AppData

        /// <summary>
        /// Application data direcotry
        /// </summary>
        public static string AppDataDir
        {
            get
            {
                // ApplicationData is the per-user roaming folder; the combined directory is not
                // created here.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BingDict");
            }
        }

        #endregion

        #region Exe Directory

        public static string ExeDir
        {
            get
            {
                return Application.StartupPath;
            }
        }
        #endregion

        #region BingDict主程序目录

        /// <summary>
        /// BingDict专用的获取BingDict的方法
        /// </summary>
        public static string BingDictDir
        {
            get
            {
                string filePath;
                string directory;
                string parentPath;
                int upDirCount;
                string relativePath;

                try
                {
                    filePath = Assembly.GetExecutingAssembly().Location;
                    directory = Path.GetDirectoryName(filePath);

                    parentPath = Path.GetFullPath(directory);
                    upDirCount = 0;

                    // Each pass appends upDirCount copies of "..\" to the assembly directory,
                    // resolves the result with GetFullPath and looks for the executable there,
                    // starting with count 0, which tests the assembly directory itself.
                    while (true)
                    {
                        relativePath = "";
                        for (int i = 0; i < upDirCount; i++)
                        {
                            relativePath += "..\\";
                        }
                        parentPath = Path.GetFullPath(directory + relativePath);

                        if (File.Exists(Path.Combine(parentPath, "BingDict.exe")))
                        {
                            break;
                        }

                        // Reaching a drive root such as C:\ without a match ends the search; the
                        // catch below turns this, like any other failure, into a null result.
                        if (parentPath == Path.GetPathRoot(parentPath))
                        {
                            throw new Exception("reach root path when searching the main program!");
                        }

                        upDirCount += 1;
                    }

                    return parentPath;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        #endregion
    }//class
}
