using Android.App;
using Android.Content;
using MvvmCross.Plugins.Core;
using Newtonsoft.Json;

namespace VelreRen.Droid.Services
{
    /// <summary>
    /// Keeps each value as JSON in the app's shared preferences; a missing key reads as the
    /// type's default.
    /// </summary>
    public class ApplicationStorage : IApplicationStorage
    {
        const string PreferencesName = "VelreRen";

        ISharedPreferences Preferences => Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        public bool Contains(string key)
        {
            return Preferences.Contains(key);
        }

        public T Get<T>(string key)
        {
            var value = Preferences.GetString(key, null);
            return value == null ? default(T) : JsonConvert.DeserializeObject<T>(value);
        }

        public void AddOrUpdate<T>(string key, T value, bool isSecure = false)
        {
            var editor = Preferences.Edit();
            editor.PutString(key, JsonConvert.SerializeObject(value));
            editor.Commit();
        }
    }
}
