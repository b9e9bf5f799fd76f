using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;

namespace Microsoft.Internal.JSON
{
    /// <summary>
    /// Reads one JSON object from a text reader: objects as Dictionary&lt;string, object&gt;, arrays
    /// as ICollection&lt;object&gt;, numbers as boxed numbers. The framework's JavaScriptSerializer
    /// does the parsing.
    /// </summary>
    internal class JsonReader
    {
        private readonly TextReader _reader;

        public JsonReader(TextReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// Returns null when the text is not a JSON object.
        /// </summary>
        public Dictionary<string, object> ReadObjectAsDictionary()
        {
            try
            {
                return new JavaScriptSerializer().DeserializeObject(_reader.ReadToEnd()) as Dictionary<string, object>;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public void Close()
        {
            _reader.Close();
        }
    }
}
