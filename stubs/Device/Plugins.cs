// Stand-ins for Xam.Plugin.Connectivity, Xam.Plugin.DeviceInfo, Xam.Plugin.LatestVersion and Com.OneSignal, which
// no registry here serves. They answer for the phone (stubs/Phone), from what it keeps in phone.json in its storage.
using System;
using System.Threading;
using System.Threading.Tasks;
using Com.OneSignal.Abstractions;
using Plugin;
using Plugin.DeviceInfo.Abstractions;
using Xamarin.Forms;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    /// <summary>
    /// The phone's network: on, unless the phone turns it off.
    /// </summary>
    public class Connectivity
    {
        public bool IsConnected
        {
            get => PhoneStorage.Get("phone.json", "network") != "off";
            set => PhoneStorage.Write("phone.json", "network", value ? null : "off");
        }
    }
}

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Android, iOS }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        public Platform Platform => Platform.Android;
    }
}

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static LatestVersionImplementation Current { get; } = new LatestVersionImplementation();
    }

    /// <summary>
    /// The store's listing is the version the phone keeps as "store-version"; none listed means the app is current.
    /// </summary>
    public class LatestVersionImplementation
    {
        public Task<bool> IsUsingLatestVersion()
        {
            var listed = PhoneStorage.Get("phone.json", "store-version");
            var installed = Application.Current.GetType().Assembly.GetName().Version;
            return Task.FromResult(listed == null || installed >= new Version(listed));
        }

        public Task OpenAppInStore()
        {
            Device.PlatformServices.OpenUriAction(new Uri("market://details?id=" + Application.Current.GetType().Namespace));
            return Task.CompletedTask;
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
}

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static OneSignalImplementation Current { get; } = new OneSignalImplementation();
    }

    /// <summary>
    /// Gives this phone's player id and push token, made once and kept in its storage.
    /// </summary>
    public class OneSignalImplementation
    {
        public void IdsAvailable(IdsAvailableCallback callback)
        {
            var playerId = Kept("player-id");
            var pushToken = Kept("push-token");
            var context = SynchronizationContext.Current;
            if (context == null)
                callback(playerId, pushToken);
            else
                context.Post(_ => callback(playerId, pushToken), null);
        }

        static string Kept(string key)
        {
            var value = PhoneStorage.Get("phone.json", key);
            if (value == null)
                PhoneStorage.Write("phone.json", key, value = Guid.NewGuid().ToString());
            return value;
        }
    }
}
