/*
 * Holds version numbers and folder paths as public static values.
 */
namespace GAFInternal
{
    public sealed class GAFSystem
    {
        public static readonly string VersionString = "5.2";
        public static readonly int MovieClipVersion = 6;
        public static readonly int AssetVersion = 4;
        public static readonly string PluginPath = "GAF/";

        /// <summary>
        /// Unlike the fields above, this one is not readonly, so any code can reassign this path.
        /// </summary>
        public static string CachePath = "GAF/Resources/Cache/";
    }
}
