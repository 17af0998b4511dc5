/*
 * Maps namespace URIs to prefixes for output, with global mappings and a stack of scopes.
 * PushScope and PopScope need to be balanced, and scoped namespaces go into the current scope.
 * GetOrCreatePrefix is marked not null, while the two lookups may return null.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using System;
    using System.Collections.Generic;
    using zaldaNia.Support.Annotations;

    public interface INamespaceManager
    {
        [CanBeNull]
        String GetPrefixOfNamespace([NotNull] string ns);

        [CanBeNull]
        String GetNamespaceOfPrefix([NotNull] string prefix);

        [NotNull]
        string GetOrCreatePrefix([NotNull] string ns);

        void AddGlobalNamespace([NotNull] string nsUri, [NotNull] string prefix);

        void PushScope();

        void PopScope();

        void AddScopedNamespace([NotNull] string nsUri, [NotNull] string prefix);

        IDictionary<string, string> GlobalNamespaces { get; }
    }
}
