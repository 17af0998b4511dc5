/*
 * Names for reference and shared-data markup in GraphML, plus an internal key for a thread-local
 * parse context.
 */
namespace zaldaNia.jalsaTro.GraphML.References{
 /// <summary>
 /// SharedDataKeyName and SharedDataTagName hold the same value.
 /// </summary>
 public static class ReferenceNames{internal const string RefIdAttribute="refid";internal const string KeyAttribute="Key";internal const string SharedAttribute="Shared";public const string SharedDataKeyName="SharedData";public const string SharedDataTagName="SharedData";public const string GraphMLReferenceTagName="GraphMLReference";internal const string ThreadLocalContextKey="zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";}}
