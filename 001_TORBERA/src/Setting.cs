/*
 * Persists login credentials: the user name goes in the Plugin.Settings store and the password in
 * Xamarin.Essentials SecureStorage. The first read moves any password left in plain settings into
 * secure storage. Every member is static, and the secure-storage calls block the caller until they
 * complete.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace TORBERA
{
    
    public class Setting
    {
        static ISettings AppSettings { get { return CrossSettings.Current; } }

        const string Userkey = "UserName";
        
        const string Pass = "Password";
                

        public static string UserName { get { return AppSettings.GetValueOrDefault(Userkey, String.Empty); } set { AppSettings.AddOrUpdateValue(Userkey, value); } }

        public static string Password
        {
            get
            {
                // A null result means secure storage has no entry yet, which starts the move from
                // plain settings.
                var value = SecureStorage.GetAsync(Pass).GetAwaiter().GetResult();
                if (value == null)
                {
                    value = AppSettings.GetValueOrDefault(Pass, String.Empty);
                    // The plain copy is saved to secure storage and then deleted, so later reads
                    // take only the secure path.
                    if (!String.IsNullOrEmpty(value))
                    {
                        SecureStorage.SetAsync(Pass, value).GetAwaiter().GetResult();
                        AppSettings.Remove(Pass);
                    }
                }
                // The getter never returns null; with nothing stored anywhere it returns an empty
                // string.
                return value ?? String.Empty;
            }
            set
            {
                // The plain copy is cleared first, so after an empty set the getter cannot bring
                // an old password back.
                AppSettings.Remove(Pass);
                if (String.IsNullOrEmpty(value))
                {
                    SecureStorage.Remove(Pass);
                }
                else
                {
                    SecureStorage.SetAsync(Pass, value).GetAwaiter().GetResult();
                }
            }
        }

        public static void RemoveUserName()
        {
            AppSettings.Remove(Userkey);
        }

        public static void RemovePassword()
        {
            AppSettings.Remove(Pass);
            SecureStorage.Remove(Pass);
        }

    }

}
