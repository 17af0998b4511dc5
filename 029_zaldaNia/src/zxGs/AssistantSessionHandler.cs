/*
 * Holds at most one session object between start and end events. OnStarted looks up a graph from
 * the event context, resolves a PxX7 factory from it and asks that factory for a session built
 * from the stored templates directory and service URI. OnCanceled calls q0qE and OnFinished calls
 * NS9s on that session, and each then clears the field.
 */
using zaldaNia.Annotations;
using zaldaNia.Assistant;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Controls.Utils;
using zaldaNia.Layout;

namespace zxGs
{
    internal class AssistantSessionHandler
    {
        /// <summary>
        /// Null until OnStarted obtains a session; reset to null after either end handler, so a
        /// repeated end event or one without a start does nothing.
        /// </summary>
        private k3gA session;

        private readonly string templatesDirectory;

        private readonly string assistantServiceUri;

        public AssistantSessionHandler(string templatesDirectory, string assistantServiceUri)
        {
            this.assistantServiceUri = assistantServiceUri;
            this.templatesDirectory = templatesDirectory;
        }

        public void OnStarted(object sender, vx7n args)
        {
            var graph = Xx6i.hx62(args.Context);
            PxX7 factory = graph != null ? PxaH.TxaJ<PxX7>(graph) : null;
            // If the graph or the factory is missing, session stays null.
            session = factory?.p04c(this.templatesDirectory, this.assistantServiceUri);
        }

        public void OnCanceled(object sender, vx7n args)
        {
            if (session != null)
            {
                session.q0qE();
                session = null;
            }
        }

        public void OnFinished(object sender, vx7n args)
        {
            if (session != null)
            {
                session.NS9s();
                session = null;
            }
        }
    }
}
