// Stand-in for Xam.Plugins.Settings, which no registry here serves: the app's settings, kept in settings.json in
// the phone's storage so that they last from one start to the next.
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        void Remove(string key, string fileName = null);
        bool Contains(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    class SettingsImplementation : ISettings
    {
        const string File = "settings.json";

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            return PhoneStorage.Get(File, key) ?? defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            PhoneStorage.Write(File, key, value);
            return true;
        }

        public void Remove(string key, string fileName = null)
        {
            PhoneStorage.Write(File, key, null);
        }

        public bool Contains(string key, string fileName = null)
        {
            return PhoneStorage.Read(File).ContainsKey(key);
        }
    }
}
