/*
 * Relays write notifications from other event sources to the handlers registered on this object.
 * ForwardEventsFrom hooks each of the sixteen events of a source to the matching On method. Each
 * On method raises the event of the same name here, passing on the sender and arguments it
 * received unchanged. Listeners attached to this object therefore see the original sender rather
 * than the forwarder, and events from several sources merge into one stream.
 */
using System;
using zaldaNia.Serialization;

namespace zxGs
{
    /// <summary>
    /// Provides the write events and re-raises the write events of another event source as its own.
    /// </summary>
    internal class WriteEventForwarder : IWriteEvents
    {
        /// <summary>
        /// The sixteen events come in Writing/Written pairs for document, graph, node, edge, port,
        /// label, data and element, and each is raised only by its own On method below.
        /// </summary>
        public event EventHandler<WriteEventArgs> DocumentWriting;
        public event EventHandler<WriteEventArgs> DocumentWritten;
        public event EventHandler<WriteEventArgs> GraphWriting;
        public event EventHandler<WriteEventArgs> GraphWritten;
        public event EventHandler<WriteEventArgs> NodeWriting;
        public event EventHandler<WriteEventArgs> NodeWritten;
        public event EventHandler<WriteEventArgs> EdgeWriting;
        public event EventHandler<WriteEventArgs> EdgeWritten;
        public event EventHandler<WriteEventArgs> PortWriting;
        public event EventHandler<WriteEventArgs> PortWritten;
        public event EventHandler<WriteEventArgs> LabelWriting;
        public event EventHandler<WriteEventArgs> LabelWritten;
        public event EventHandler<WriteEventArgs> DataWriting;
        public event EventHandler<WriteEventArgs> DataWritten;
        public event EventHandler<WriteEventArgs> ElementWriting;
        public event EventHandler<WriteEventArgs> ElementWritten;

        /// <summary>
        /// Public so that it can serve as a handler on any source, not only through
        /// ForwardEventsFrom, and so that outside code can call it to raise DocumentWritten
        /// directly.
        /// </summary>
        public void OnDocumentWritten(object sender, WriteEventArgs args)
        {
            // With no handler attached the event field is null, so the check turns the call into a
            // no-op instead of throwing; every On method follows the same pattern.
            if (DocumentWritten != null)
                DocumentWritten(sender, args);
        }

        public void OnDocumentWriting(object sender, WriteEventArgs args)
        {
            if (DocumentWriting != null)
                DocumentWriting(sender, args);
        }

        public void OnGraphWriting(object sender, WriteEventArgs args)
        {
            if (GraphWriting != null)
                GraphWriting(sender, args);
        }

        public void OnGraphWritten(object sender, WriteEventArgs args)
        {
            if (GraphWritten != null)
                GraphWritten(sender, args);
        }

        public void OnNodeWriting(object sender, WriteEventArgs args)
        {
            if (NodeWriting != null)
                NodeWriting(sender, args);
        }

        public void OnNodeWritten(object sender, WriteEventArgs args)
        {
            if (NodeWritten != null)
                NodeWritten(sender, args);
        }

        public void OnEdgeWriting(object sender, WriteEventArgs args)
        {
            if (EdgeWriting != null)
                EdgeWriting(sender, args);
        }

        public void OnEdgeWritten(object sender, WriteEventArgs args)
        {
            if (EdgeWritten != null)
                EdgeWritten(sender, args);
        }

        public void OnPortWriting(object sender, WriteEventArgs args)
        {
            if (PortWriting != null)
                PortWriting(sender, args);
        }

        public void OnPortWritten(object sender, WriteEventArgs args)
        {
            if (PortWritten != null)
                PortWritten(sender, args);
        }

        public void OnLabelWriting(object sender, WriteEventArgs args)
        {
            if (LabelWriting != null)
                LabelWriting(sender, args);
        }

        public void OnLabelWritten(object sender, WriteEventArgs args)
        {
            if (LabelWritten != null)
                LabelWritten(sender, args);
        }

        public void OnDataWriting(object sender, WriteEventArgs args)
        {
            if (DataWriting != null)
                DataWriting(sender, args);
        }

        public void OnDataWritten(object sender, WriteEventArgs args)
        {
            if (DataWritten != null)
                DataWritten(sender, args);
        }

        public void OnElementWriting(object sender, WriteEventArgs args)
        {
            if (ElementWriting != null)
                ElementWriting(sender, args);
        }

        /// <summary>
        /// The element pair is forwarded the same way as the more specific pairs; nothing here
        /// links an element event to the node, edge or other events raised for the same item.
        /// </summary>
        public void OnElementWritten(object sender, WriteEventArgs args)
        {
            if (ElementWritten != null)
                ElementWritten(sender, args);
        }

        /// <summary>
        /// Subscribes to all write events of the given source so that they are re-raised by this instance.
        /// </summary>
        public void ForwardEventsFrom(IWriteEvents source)
        {
            // Each line pairs a source event with the handler of the same name, so the order of
            // subscription does not matter, and a null source throws on the first line. Calling
            // this twice with the same source adds the handlers twice, and each event is then
            // re-raised twice. Through these delegates the source keeps this instance reachable
            // for as long as the subscriptions last.
            source.DataWritten += new EventHandler<WriteEventArgs>(OnDataWritten);
            source.DataWriting += new EventHandler<WriteEventArgs>(OnDataWriting);
            source.DocumentWriting += new EventHandler<WriteEventArgs>(OnDocumentWriting);
            source.DocumentWritten += new EventHandler<WriteEventArgs>(OnDocumentWritten);
            source.NodeWritten += new EventHandler<WriteEventArgs>(OnNodeWritten);
            source.NodeWriting += new EventHandler<WriteEventArgs>(OnNodeWriting);
            source.LabelWritten += new EventHandler<WriteEventArgs>(OnLabelWritten);
            source.LabelWriting += new EventHandler<WriteEventArgs>(OnLabelWriting);
            source.PortWritten += new EventHandler<WriteEventArgs>(OnPortWritten);
            source.PortWriting += new EventHandler<WriteEventArgs>(OnPortWriting);
            source.ElementWritten += new EventHandler<WriteEventArgs>(OnElementWritten);
            source.ElementWriting += new EventHandler<WriteEventArgs>(OnElementWriting);
            source.GraphWritten += new EventHandler<WriteEventArgs>(OnGraphWritten);
            source.GraphWriting += new EventHandler<WriteEventArgs>(OnGraphWriting);
            source.EdgeWritten += new EventHandler<WriteEventArgs>(OnEdgeWritten);
            source.EdgeWriting += new EventHandler<WriteEventArgs>(OnEdgeWriting);
        }
    }
}
