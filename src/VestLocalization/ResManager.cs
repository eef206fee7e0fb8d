using System.Resources;

namespace VestLocalization
{
    /// <summary>The program's localized texts, read from the resource Strings.resx shipped in this library.</summary>
    public class ResManager
    {
        private static readonly ResourceManager strings = new ResourceManager("VestLocalization.Strings", typeof(ResManager).Assembly);

        /// <summary>The text for the current UI culture; the key itself when the resource has none, never null.</summary>
        public string GetString(string key)
        {
            return strings.GetString(key) ?? key;
        }
    }
}
