// The phone's storage, where the device stand-ins keep what they keep: the folder named by TORBERA_PHONE_DIR, which
// the phone (stubs/Phone) sets before it starts the app.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin
{
    static class PhoneStorage
    {
        public static string PathOf(string name)
        {
            var folder = Environment.GetEnvironmentVariable("TORBERA_PHONE_DIR") ?? "data";
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// The keys and values kept in the JSON file name; empty when there is none yet.
        /// </summary>
        public static Dictionary<string, string> Read(string name)
        {
            var path = PathOf(name);
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static void Write(string name, string key, string value)
        {
            var values = Read(name);
            if (value == null)
                values.Remove(key);
            else
                values[key] = value;
            File.WriteAllText(PathOf(name), JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static string Get(string name, string key)
        {
            return Read(name).TryGetValue(key, out var value) ? value : null;
        }
    }
}
