using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Manages XML namespaces and their prefixes while writing.
    /// </summary>
    public interface INamespaceManager
    {
        /// <summary>
        /// Returns null when ns has no prefix.
        /// </summary>
        [CanBeNull]
        string GetPrefixOfNamespace([NotNull] string ns);

        /// <summary>
        /// Returns null when prefix is not bound to a namespace.
        /// </summary>
        [CanBeNull]
        string GetNamespaceOfPrefix([NotNull] string prefix);

        /// <summary>
        /// Returns the prefix of ns, creating one if ns has none yet. It is never null.
        /// </summary>
        [NotNull]
        string GetOrCreatePrefix([NotNull] string ns);

        /// <summary>
        /// Declares nsUri for the whole document rather than for the current scope.
        /// </summary>
        void AddGlobalNamespace([NotNull] string nsUri, [NotNull] string prefix);

        /// <summary>
        /// Calls must be matched with PopScope, one for one.
        /// </summary>
        void PushScope();

        void PopScope();

        /// <summary>
        /// Declares nsUri with prefix in the current scope only.
        /// </summary>
        void AddNamespace([NotNull] string nsUri, [NotNull] string prefix);

        IDictionary<string, string> GlobalNamespaces { get; }
    }

    /// <summary>
    /// The order in which key definitions and data tags are written.
    /// </summary>
    public enum WritePrecedence
    {
        /// <summary>
        /// Lower values are written first. Negative values come before the children, positive
        /// values after them.
        /// </summary>
        BeforeChildren = -10,
        Default = 0,
        AfterChildren = 10,
    }

    /// <summary>
    /// Generates ids for graph elements that are written.
    /// </summary>
    public interface IIdGenerator
    {
        /// <summary>
        /// One getter for each element type.
        /// </summary>
        string GetGraphId(IGraph graph, IWriteContext context);

        string GetNodeId(INode node, IWriteContext context);

        string GetEdgeId(IEdge edge, IWriteContext context);

        string GetPortId(IPort port, IWriteContext context);
    }
}
