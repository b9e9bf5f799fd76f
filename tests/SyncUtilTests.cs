using System.Collections.Generic;
using System.IO;
using Microsoft.Internal.JSON;
using Xunit;

namespace Tests
{
    public class SyncUtilTests
    {
        [Fact]
        public void JsonReaderGivesObjectsArraysAndNumbersTheWaySyncUtilReadsThem()
        {
            var reader = new JsonReader(new StringReader("{\"id\":\"folder.1\",\"from\":{\"name\":\"me\"},\"data\":[{\"id\":\"file.2\",\"name\":\"a.txt\"}],\"expires_in\":3600}"));
            Dictionary<string, object> dic = reader.ReadObjectAsDictionary();
            reader.Close();

            Assert.Equal("folder.1", (string)dic["id"]);
            Assert.Equal("me", (string)((Dictionary<string, object>)dic["from"])["name"]);
            var data = dic["data"] as ICollection<object>;
            Assert.Single(data);
            foreach (var element in data)
            {
                Assert.Equal("a.txt", (string)((Dictionary<string, object>)element)["name"]);
            }
            Assert.Equal("3600", dic["expires_in"].ToString());
            Assert.Null(new JsonReader(new StringReader("not json")).ReadObjectAsDictionary());
        }
    }
}
