/*
 * Names used for reference markup in GraphML: the refid attribute, the key and shared tags, a
 * shared data key and tag, the reference tag, and a thread-local context key.
 */
namespace zaldaNia.jalsaTro.GraphML.References
{
    public static class GraphMLReferenceNames
    {
        internal const string RefIdAttributeName = "refid";
        internal const string KeyTagName = "Key";
        internal const string SharedTagName = "Shared";
        /// <summary>
        /// SharedDataKeyName and SharedDataTagName hold the same string.
        /// </summary>
        public const string SharedDataKeyName = "SharedData";
        public const string SharedDataTagName = "SharedData";
        public const string GraphMLReferenceTagName = "GraphMLReference";
        internal const string ThreadLocalParseContextKey = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
    }
}
