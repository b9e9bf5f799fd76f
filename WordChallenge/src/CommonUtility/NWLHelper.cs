using System;
using System.Runtime.InteropServices;

namespace WordChallenge.CommonUtility
{
    /// <summary>
    /// P/Invoke entry points into the native new-word list helper DLL, which must sit on the DLL
    /// search path.
    /// </summary>
    public class NWLHelper
    {
        /// <summary>
        /// Each string argument is a pointer to UTF-8 bytes the caller allocates and must free
        /// after the call.
        /// </summary>
        [DllImport(@"NewWordListv1.6Helper.dll")]
        public static extern bool IsNWLReady(IntPtr dataFilePath);

        /// <summary>
        /// Returns an int status from the native side; the meaning of its values is defined there.
        /// </summary>
        [DllImport("NewWordListv1.6Helper.dll")]
        public static extern int IsInNWL(IntPtr headWord);

        /// <summary>
        /// Insert an item into NWL. 
        /// </summary>
        /// <param name="headWord">Utf-8 string</param>
        /// <param name="defi">Utf-8 string</param>
        /// <param name="phonetic">Utf-8 string</param>
        /// <returns></returns>
        [DllImport("NewWordListv1.6Helper.dll")]
        public static extern int InsertNWLPhrase(IntPtr headWord, IntPtr defi, IntPtr phonetic);

        /// <summary>
        /// Delete all items which match 'headWord' in NWL.
        /// </summary>
        /// <param name="headWord">headWord need to be deleted</param>
        /// <returns></returns>
        [DllImport("NewWordListv1.6Helper.dll")]
        public static extern int DeletePhraseInNWL(IntPtr headWord);
    }
}
