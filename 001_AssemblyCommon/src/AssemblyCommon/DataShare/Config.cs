/*
 * Shared file-extension constants plus one integer constant.
 */
namespace Common
{
    public static class Config
    {
        /// <summary>
        /// Each extension keeps its leading dot, so "arena" + SceneFileExtension gives
        /// "arena.scene" with no separator added.
        /// </summary>
        public const string SceneFileExtension = ".scene";
        public const string AssetBundleFileExtension = ".assetbundle";
        public const string PngFileExtension = ".png";
        public const string XmlFileExtension = ".xml";
        public const string JsonFileExtension = ".json";
        public const string BepuFileExtension = ".bepu";
        public const string NavFileExtension = ".nav";

        public const int eleven = 12;
    }
}
