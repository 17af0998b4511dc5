namespace zaldaNia.jalsaTro.GraphML.Writer{using System;using System.Collections.Generic;using zaldaNia.Support.Annotations;public interface INamespaceManager{[CanBeNull]
string GetPrefixOfNamespace([NotNull]string ns);[CanBeNull]
string GetNamespaceOfPrefix([NotNull]string prefix);[NotNull]
 string GetOrCreatePrefix([NotNull]string ns);void RegisterNamespace([NotNull]string nsUri,[NotNull]string prefix);void PushScope();void PopScope();void DeclareNamespace([NotNull]string nsUri,[NotNull]string prefix);System.Collections.Generic.IDictionary<string,string> GlobalNamespaces{get;}}}
