/*
 * Round-trip tests against a live memcached reached through the "MyCache" app setting, which the
 * status test expects to include localhost:11211. They check that values come back with their
 * types, that missing keys yield null, and that batch results follow the key order.
 */
using System;
using BelTMemcached.ClientLibrary;
using Xunit;

namespace ConsoleTest.Tests
{
    public class MemcachedClientTest
    {
        MemcachedClient client = MemcachedClient.GetInstance("MyCache");

        [Fact]
        public void ValuesComeBackWithTheirTypes()
        {
            client.Set("testArray", new string[] { "a", "b" });
            client.Set("testData", DateTime.MinValue);
            Assert.Equal(new string[] { "a", "b" }, client.Get("testArray"));
            Assert.Equal(DateTime.MinValue, client.Get("testData"));
            Assert.Null(client.Get("absentKey"));
        }

        [Fact]
        public void BatchGetKeepsTheKeyOrder()
        {
            client.Set("testInt", 4711);
            client.Set("testString", "test");
            // The null in the middle shows that a missing key keeps its slot in the result.
            Assert.Equal(new object[] { "test", null, 4711 }, client.Get(new string[] { "testString", "absentKey", "testInt" }));
        }

        [Fact]
        public void SetAndGetByHashcode()
        {
            client.Set("testHash", "by hashcode", 4711u);
            // Get must be given the same hash as Set, since that hash alone picks the server.
            Assert.Equal("by hashcode", client.Get("testHash", 4711u));
        }

        [Fact]
        public void StatusNamesTheServer()
        {
            Assert.Contains("localhost:11211\r\nSTAT pid ", client.GetStatusInfo());
        }
    }
}
