/*
 * Fluent XML writer for GraphML output. Most methods return the writer so that calls can be
 * chained, document start and end calls frame the output, and each start element call needs a
 * matching end element call for well-formed XML. A namespace manager supplies prefixes.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using System.Xml.Linq;
    using zaldaNia.Support.Annotations;

    public interface IGraphMLWriter
    {
        [NotNull]
        IGraphMLWriter WriteComment([NotNull] string comment);
        /// <summary>
        /// Returns void, so this call ends a chain.
        /// </summary>
        void WriteEndDocument();
        [NotNull]
        IGraphMLWriter WriteStartElement([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns);
        [NotNull]
        IGraphMLWriter WriteStartElement([NotNull] string localName, [CanBeNull] string ns);
        [NotNull]
        IGraphMLWriter WriteAttribute([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns, [NotNull] string value);
        /// <summary>
        /// Writes the content of a whole XDocument as a fragment.
        /// </summary>
        [NotNull]
        IGraphMLWriter WriteFragment([NotNull] XDocument fragment);
        [NotNull]
        IGraphMLWriter WriteProcessingInstruction([NotNull] string target, [NotNull] string data);
        [NotNull]
        IGraphMLWriter WriteCData([NotNull] string content);
        [NotNull]
        IGraphMLWriter WriteEndElement();
        IGraphMLWriter WriteStartDocument();
        /// <summary>
        /// Returns void, so it cannot be chained.
        /// </summary>
        void Flush();
        [NotNull]
        INamespaceManager NamespaceManager { get; }
        [NotNull]
        IGraphMLWriter WriteString([NotNull] string s);
    }
}
