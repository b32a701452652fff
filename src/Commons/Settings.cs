/*
 * Stores login and map preferences as static properties over Xamarin.Essentials Preferences; the
 * remembered password is kept in SecureStorage instead.
 */
using Xamarin.Essentials;

namespace CyvoBex.Commons
{
    public class Settings
    {
        public static bool IsRememberLoginID
        {
            get
            {
                // Defaults to false until the flag is first set.
                return (bool)Preferences.Get("IsRememberLoginID", false);
            }
            set
            {
                Preferences.Set("IsRememberLoginID", value);
            }

        }


        public static string RememberUserID
        {
            get
            {
                return Preferences.Get("RememberUserID", "");
            }
            set
            {
                Preferences.Set("RememberUserID", value);
            }

        }


        public static string RememberPassword
        {
            get
            {
                // The getter blocks on the asynchronous storage call. If SecureStorage has no
                // value but an older Preferences entry exists, that entry is moved into
                // SecureStorage and deleted from Preferences, so the move happens once. A missing
                // value reads as an empty string.
                var password = SecureStorage.GetAsync("RememberPassword").GetAwaiter().GetResult();
                if (password == null && Preferences.ContainsKey("RememberPassword"))
                {
                    password = Preferences.Get("RememberPassword", "");
                    if (!string.IsNullOrEmpty(password))
                    {
                        SecureStorage.SetAsync("RememberPassword", password).GetAwaiter().GetResult();
                    }
                    Preferences.Remove("RememberPassword");
                }
                return password ?? "";
            }
            set
            {
                // An empty or null value clears the stored password. Either way, any leftover
                // Preferences copy is removed.
                if (string.IsNullOrEmpty(value))
                {
                    SecureStorage.Remove("RememberPassword");
                }
                else
                {
                    SecureStorage.SetAsync("RememberPassword", value).GetAwaiter().GetResult();
                }
                Preferences.Remove("RememberPassword");
            }

        }


        public static string RememberMaptype
        {
            get
            {
                return Preferences.Get("RememberMaptype", "");
            }
            set
            {
                Preferences.Set("RememberMaptype", value);
            }

        }
    }
}
