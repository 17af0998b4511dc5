using zaldaNia.Algorithms;
using zaldaNia.Layout;

namespace zaldaNia.Layout.Router.Polyline
{
    /// <summary>
    ///     Stores a source or target node together with the port candidate chosen for it.
    /// </summary>
    internal class EndPortInfo
    {
        private readonly Node node;
        private PortCandidate portCandidate;
        private bool onBorder;

        public EndPortInfo(Node node)
        {
            this.node = node;
        }

        public virtual Node Node
        {
            get { return node; }
        }

        public virtual PortCandidate PortCandidate
        {
            get { return portCandidate; }
            set { portCandidate = value; }
        }

        public virtual bool IsOnBorder
        {
            get { return onBorder; }
            set { onBorder = value; }
        }
    }
}
