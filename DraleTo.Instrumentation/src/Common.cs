/*
 * Helpers used by the logger: a millisecond Unix timestamp as a string, a new GUID as 32 uppercase
 * hex characters, and an underscore-joined form of integer IDs.
 */
using System.Text;
using System.Collections.Generic;

namespace DraleTo.Instrumentation
{
    public class Common
    {
        public static string GetCurrentTimeStamp()
        {
            long timeStamp = (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
            return timeStamp.ToString();
        }

        public static string GenerateIG()
        {
            var guid = System.Guid.NewGuid();
            var result = guid.ToString().Replace("-", string.Empty).ToUpper();
            return result;
        }

        /// <summary>
        /// Each ID gets a trailing '_', so [3, 7] gives "3_7_"; ConvertStringToArray drops the
        /// empty last piece and returns ["3", "7"].
        /// </summary>
        public static string ConvertListToString(List<int> idArray)
        {
            var res = new StringBuilder();
            foreach (var id in idArray)
            {
                res.Append(id);
                res.Append("_");
            }
            return res.ToString();
        }

        public static string[] ConvertStringToArray(string idString)
        {
            return idString.Split(new[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
