using System;
using System.ComponentModel;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry.Structs;
namespace zaldaNia.jalsaTro.UI.Input {
    /// <summary>
    /// A default implementation of <see cref="IPortCandidate"/> that can be used as a base class.
    /// </summary>
    public class PortCandidate : IPortCandidate {
        [CanBeNull]
        private IPort instance;
        private CandidateValidity validity;
        private object candidateTag;
        private object portTag;
        private IPortLocationModelParameter locationModelParameter;
        private IPortLocationModel model;
        private IPortStyle style;

        /// <summary>
        /// An empty and invalid candidate.
        /// </summary>
        /// <param name="owner">The owner to which the port will belong to</param>
        public PortCandidate([NotNull] IPortOwner owner) {
            // Owner is required by every path that creates or locates a port, so it is rejected
            // here rather than later.
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }
            Owner = owner;
        }

        /// <summary>
        /// A port candidate that can create a port located at the location of the candidate.
        /// </summary>
        /// <remarks>
        /// This constructor will make the candidate <see cref="Validity">valid</see>.
        /// </remarks>
        /// <param name="owner">The owner to which the port will belong to.</param>
        /// <param name="location">The location of the candidate</param>
        public PortCandidate([NotNull] IPortOwner owner, [NotNull] IPortLocationModelParameter location) : this(owner) {
            LocationModelParameter = location;
            Model = location.Model;
            Validity = CandidateValidity.Valid;
        }

        /// <summary>
        /// A port candidate whose location is determined by the given model at the moment a location is requested.
        /// </summary>
        /// <remarks>
        /// This constructor will make the candidate <see cref="Validity">dynamic</see>.
        /// </remarks>
        /// <param name="owner">The owner to which the port will belong to.</param>
        /// <param name="model">The location model that provides the location parameter for the candidate.</param>
        public PortCandidate([NotNull] IPortOwner owner, [NotNull] IPortLocationModel model) : this(owner) {
            // No parameter is stored; WithLocation must create one from the model before a port
            // can be made.
            Model = model;
            Validity = CandidateValidity.Dynamic;
        }

        /// <summary>
        /// A port candidate that represents the given existing port.
        /// </summary>
        /// <remarks>
        /// This constructor will make the candidate <see cref="Validity">valid</see>.
        /// </remarks>
        /// <param name="port">The existing port.</param>
        public PortCandidate([NotNull] IPort port) : this(port.Owner) {
            // Representing an existing port makes Create return it instead of adding a new one.
            instance = port;
            Validity = CandidateValidity.Valid;
            PortTag = port.Tag;
            LocationModelParameter = port.LocationModelParameter;
        }

        /// <inheritdoc />
        public CandidateValidity Validity {
            get { return validity; }
            set { validity = value; }
        }

        /// <inheritdoc />
        [DefaultValue(null)]
        public object CandidateTag {
            get { return candidateTag; }
            set { candidateTag = value; }
        }

        /// <summary>
        /// Gets or sets the tag to use for a newly created port.
        /// </summary>
        [DefaultValue(null)]
        [CanBeNull]
        public object PortTag {
            get { return portTag; }
            set { portTag = value; }
        }

        /// <inheritdoc />
        [NotNull]
        public IPortLocationModelParameter LocationModelParameter {
            get { return locationModelParameter; }
            set { locationModelParameter = value; }
        }

        /// <summary>
        /// Gets or sets the location model that is used to create a location parameter for a given location.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public IPortLocationModel Model {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        /// Gets or sets the style to use for a newly created port.
        /// </summary>
        [DefaultValue(null)]
        [CanBeNull]
        public IPortStyle Style {
            get { return style; }
            set { style = value; }
        }

        /// <inheritdoc />
        [NotNull]
        public IPortOwner Owner { get; set; }

        /// <inheritdoc />
        public virtual IPort GetInstance() {
            return instance;
        }

        /// <inheritdoc />
        public virtual IPortCandidate WithLocation(IInputModeContext inputModeContext, PointD location) {
            // An existing port keeps its own parameter, and the requested location is ignored.
            IPort existingInstance = GetInstance();
            if (existingInstance != null) {
                if (Validity == CandidateValidity.Dynamic) {
                    return new ParameterizedCandidate(this, existingInstance.LocationModelParameter);
                }
                return this;
            }
            IPortLocationModelParameter result;
            IPortLocationModel currentModel = Model;
            // A model set on the candidate takes precedence over the graph's default parameter
            // lookup.
            if (currentModel != null) {
                result = currentModel.CreateParameter(Owner, location);
            } else {
                IGraph graph = GraphExtensions.GetGraph(inputModeContext);
                if (graph != null) {
                    result = GraphExtensions.GetPortLocationParameter(graph, Owner, location);
                } else {
                    // without a graph the location cannot be determined
                    result = LocationModelParameter;
                    // The fallback parameter may be null for a candidate built from owner alone,
                    // which is why the result is marked invalid.
                    ParameterizedCandidate invalidCandidate = new ParameterizedCandidate(this, result);
                    invalidCandidate.SetValidity(CandidateValidity.Invalid);
                    return invalidCandidate;
                }
            }
            return new ParameterizedCandidate(this, result);
        }

        /// <summary>
        /// Sets the port instance that is represented by this candidate.
        /// </summary>
        /// <param name="port">The port instance.</param>
        public virtual void SetInstance([CanBeNull] IPort port) {
            instance = port;
        }


        /// <inheritdoc />
        public virtual IPort CreateInstance(IInputModeContext inputModeContext) {
            // A dynamic candidate has no fixed parameter, so a port must be created from a
            // candidate returned by WithLocation instead.
            if (Validity == CandidateValidity.Dynamic) {
                throw new NotSupportedException("Cannot create a port for a dynamic candidate.");
            }
            return Create(inputModeContext, LocationModelParameter);
        }

        private IPort Create(IInputModeContext inputModeContext, IPortLocationModelParameter location) {
            IPort existingInstance = GetInstance();
            if (existingInstance != null) {
                return existingInstance;
            }
            // create port with fitting configuration
            IGraph graph = LookupExtensions.GetRequired<IGraph>(inputModeContext);
            // A candidate style overrides the graph's default style for this owner; a null PortTag
            // is passed through as is.
            return CreateInstance(inputModeContext, graph, location, Style ?? GraphExtensions.GetPortStyle(graph, Owner), PortTag);
        }

        /// <summary>
        /// Creates the actual port instance for this candidate.
        /// </summary>
        /// <param name="inputModeContext">The current input mode context.</param>
        /// <param name="graph">The current graph.</param>
        /// <param name="parameter">the computed location parameter for the port.</param>
        /// <param name="style">the style for the port.</param>
        /// <param name="tag">the tag for the port.</param>
        /// <returns>a port that represents this candidate whose location, style and tag is set appropriately.</returns>
        protected virtual IPort CreateInstance([NotNull] IInputModeContext inputModeContext, [NotNull] IGraph graph, [NotNull] IPortLocationModelParameter parameter, [NotNull] IPortStyle style, [CanBeNull] object tag) {
            return graph.AddPort(Owner, parameter, style, tag);
        }

        /// <summary>
        /// Pairs the outer candidate with a parameter fixed at one location, and delegates owner,
        /// instance and creation to it.
        /// </summary>
        private sealed class ParameterizedCandidate : IPortCandidate {
            readonly PortCandidate candidate;
            readonly IPortLocationModelParameter parameter;
            CandidateValidity validity;

            public ParameterizedCandidate(PortCandidate candidate, IPortLocationModelParameter parameter) {
                this.candidate = candidate;
                this.parameter = parameter;
            }

            public IPort GetInstance() {
                return candidate.GetInstance();
            }

            public IPortOwner Owner {
                get {
                    return candidate.Owner;
                }
            }

            public object CandidateTag {
                get {
                    return candidate.CandidateTag;
                }
            }

            public CandidateValidity Validity {
                get { return validity; }
            }

            /// <summary>
            /// Validity starts at the enum default until set; only the graph-less path in
            /// WithLocation sets it.
            /// </summary>
            public void SetValidity(CandidateValidity validity) {
                this.validity = validity;
            }

            public IPortCandidate WithLocation(IInputModeContext inputModeContext, PointD location) {
                return candidate.WithLocation(inputModeContext,location);
            }

            public IPortLocationModelParameter LocationModelParameter {
                get { return parameter; }
            }

            public IPort CreateInstance(IInputModeContext inputModeContext) {
                return candidate.Create(inputModeContext, LocationModelParameter);
            }
        }
    }
}
