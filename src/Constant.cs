/*
 * Holds the string keys the message plugin passes to localization lookups and configuration reads.
 */
namespace MessagePL
{
    class Constant
    {
        public const string PLUGIN_LOCALIZATION_NAME = "PELVOVANCareUpdate";
        public const string PLUGIN_MESSAGE = "Message";
        public const string EnableHotTopics = "EnableHotTopics";
        public const string CheckVuMessages = "PreInstall";
    }
}
