// Stand-in for Xamarin.Essentials' SecureStorage and DeviceInfo: the served Xamarin.Essentials 1.8.1 only declares
// them and throws off a device. Secure storage is securestorage.json in the phone's storage.
using System.Threading.Tasks;
using Plugin;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string File = "securestorage.json";

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(PhoneStorage.Get(File, key));
        }

        public static Task SetAsync(string key, string value)
        {
            PhoneStorage.Write(File, key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var found = PhoneStorage.Get(File, key) != null;
            PhoneStorage.Write(File, key, null);
            return found;
        }
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string Model => "TORBERA Phone";
    }

    public struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => name;
    }
}
