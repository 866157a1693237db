/*
 * Stores and fetches objects on memcached servers over the plain-text protocol, spreading keys
 * across the configured servers by a hash. Each value is written as its assembly-qualified type
 * name on one line and its JSON on the next, so Get can rebuild the original type. Every call
 * opens a fresh TCP connection, sends one command followed by quit, and reads until the server
 * closes. The hash used for Set must equal the one used for Get, or the lookup goes to a different
 * server.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace BelTMemcached.ClientLibrary
{
    public class MemcachedClient
    {
        /// <summary>
        /// Each entry is a "host:port" pair; a key's server is its hash modulo the array length, so
        /// hash 4711 with two servers picks index 1.
        /// </summary>
        private string[] servers;

        /// <summary>
        /// Reads a comma-separated server list from the app setting called name.
        /// </summary>
        public static MemcachedClient GetInstance(string name)
        {
            return new MemcachedClient { servers = ConfigurationManager.AppSettings[name].Split(',') };
        }

        public void Set(string key, object value)
        {
            Set(key, value, Hash(key));
        }

        public void Set(string key, object value, uint hash)
        {
            // the type name is stored in the line before the value
            string data = value.GetType().AssemblyQualifiedName + "\r\n" + JsonSerializer.Serialize(value);
            Send(servers[hash % servers.Length], "set " + key + " 0 0 " + Encoding.UTF8.GetByteCount(data) + "\r\n" + data + "\r\n");
        }

        public object Get(string key)
        {
            return Get(key, Hash(key));
        }

        public object[] Get(string[] keys)
        {
            return Array.ConvertAll(keys, key => Get(key));
        }

        public object Get(string key, uint hash)
        {
            // A hit answers with the VALUE header, the type line, the JSON line and END; a miss
            // answers with END alone.
            string[] lines = Send(servers[hash % servers.Length], "get " + key + "\r\n").Split("\r\n");
            if (lines[0] == "END")
                return null;
            return JsonSerializer.Deserialize(lines[2], Type.GetType(lines[1]));
        }

        public string GetStatusInfo()
        {
            string info = "";
            foreach (string server in servers)
                info += server + "\r\n" + Send(server, "stats\r\n");
            return info;
        }

        // the same in every process, unlike string.GetHashCode()
        private static uint Hash(string key)
        {
            uint hash = 0;
            foreach (char c in key)
                hash = hash * 31 + c;
            return hash;
        }

        private static string Send(string server, string command)
        {
            string[] address = server.Split(':');
            using (TcpClient tcp = new TcpClient(address[0], int.Parse(address[1])))
            {
                // Appending quit makes the server close the connection, which is what lets
                // ReadToEnd return.
                byte[] bytes = Encoding.UTF8.GetBytes(command + "quit\r\n");
                tcp.GetStream().Write(bytes, 0, bytes.Length);
                return new StreamReader(tcp.GetStream()).ReadToEnd();
            }
        }
    }
}
