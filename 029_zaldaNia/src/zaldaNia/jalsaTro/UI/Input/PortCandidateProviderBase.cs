using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using IPoint=zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// An abstract base class for candidate providers.
	/// Provides a straightforward way to implement custom discovery logic for port candidates based on the port owner to which
	/// end edges are connected.
	/// </summary>
	public abstract class PortCandidateProviderBase : IFilteredCandidateProvider
	{
		/// <summary>
		/// The port owner these candidates have been queried for.
		/// </summary>
		protected IPortOwner portOwner;
		private IPortStyle style;
		private object tag;

		/// <summary>
		/// Returns the port candidates for the given context.
		/// </summary>
		protected abstract System.Collections.Generic.IEnumerable<IPortCandidate> GetPortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context);
		/// <summary>
		/// Protected constructor for internal usage only.
		/// </summary>
		protected PortCandidateProviderBase()
		{
		}

		/// <summary>
		/// Constructs a new instance based on the given port owner.
		/// </summary>
		/// <param name="portOwner">The owner.</param>
		protected PortCandidateProviderBase([NotNull]IPortOwner portOwner)
		{
			this.portOwner = portOwner;
		}

		/// <summary>
		/// Retrieves the port owner this instance produces port candidates for.
		/// </summary>
		public IPortOwner PortOwner
		{
			get
			{
				return portOwner;
			}
		}

		/// <summary>
		/// Gets or sets the style that is assigned to resolved candidates which do not specify a style of their own.
		/// </summary>
		/// <returns>The style used for the port candidates.</returns>
		[CanBeNull]
		public IPortStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
			}
		}

		/// <summary>
		/// Allows derived classes to add more candidates to the provided list.
		/// 
		/// <para>
		/// The default implementation adds port candidates for all ports found.
		/// </para>
		/// </summary>
		/// <param name="list">The list to modify.</param>
		protected virtual void AddPortCandidates(IList<IPortCandidate> list)
		{
			//add port candidates for all ports
			foreach (IPort port in portOwner.Ports)
			{
				// Each existing port becomes a candidate that refers to that port, so choosing it
				// reuses the port instead of creating a new one.
				list.Add(new PortCandidate(port));
			}
		}

		/// <summary>
		/// Creates a port candidate for the port owner of this instance that uses the given location parameter.
		/// </summary>
		/// <param name="location">The location of the port.</param>
		/// <returns>A port candidate that produces an appropriate <see cref="IPort"/> for the given parameters.</returns>
		[NotNull]
		protected PortCandidate CreateCandidate([NotNull]IPortLocationModelParameter location)
		{
			return CreateCandidate(portOwner, location);
		}

		/// <summary>
		/// Creates a port candidate for the port owner of this instance at the provided location.
		/// </summary>
		/// <param name="location">The location of the port.</param>
		/// <returns>A port candidate that produces an appropriate <see cref="IPort"/> for the given parameters.</returns>
		[NotNull]
		protected IPortCandidate CreateCandidate([NotNull]IPoint location)
		{
			return CreateCandidate(portOwner, location);
		}

		/// <summary>
		/// Creates a port candidate for the given owner that uses the given location parameter.
		/// </summary>
		/// <param name="owner">The owner object the port is supposed to be created on.</param>
		/// <param name="location">The location of the port.</param>
		/// <returns>A port candidate that produces an appropriate <see cref="IPort"/> for the given parameters.</returns>
		protected PortCandidate CreateCandidate([NotNull]IPortOwner owner, [NotNull]IPortLocationModelParameter location)
		{
			return new LocationPortCandidate(this, owner, location);
		}

		/// <summary>
		/// Creates a port candidate that produces ports of the referenced model at the provided location
		/// of the given owner.
		/// </summary>
		/// <param name="owner">The owner object the port is supposed to be created on.</param>
		/// <param name="model">A port location model to derive the port from.</param>
		/// <param name="location">The location of the port.</param>
		/// <returns>A port candidate that produces an appropriate <see cref="IPort"/> for the given parameters.</returns>
		protected IPortCandidate CreateCandidate([NotNull]IPortOwner owner, [NotNull]IPortLocationModel model, [NotNull]IPoint location)
		{
			return CreateCandidate(owner, model, location, true);
		}

		/// <summary>
		/// Creates a port candidate that produces ports at the provided location of the given owner.
		/// </summary>
		/// <param name="owner">The owner object the port is supposed to be created on.</param>
		/// <param name="location">The location of the port.</param>
		/// <returns>A port candidate that produces an appropriate <see cref="IPort"/> for the given parameters.</returns>
		protected IPortCandidate CreateCandidate([NotNull]IPortOwner owner, [NotNull]IPoint location)
		{
			return CreateCandidate(owner, null, location, true);
		}

		/// <summary>
		/// Creates a port candidate that produces ports of the referenced model at the provided location 
		/// of the given owner.
		/// </summary>
		/// <param name="owner">The owner object the port is supposed to be created on.</param>
		/// <param name="model">A port location model to derive the port from.</param>
		/// <param name="location">The location of the port.</param>
		/// <param name="valid">Specifies whether the port candidate should initially be valid.</param>
		/// <returns>A port candidate that produces an appropriate <see cref="IPort"/> for the given parameters.</returns>
		protected IPortCandidate CreateCandidate([NotNull]IPortOwner owner, [CanBeNull]IPortLocationModel model, [NotNull]IPoint location, bool valid)
		{
			ModelPortCandidate candidate = new ModelPortCandidate(this, owner, model, location);
			// The validity set by the constructor is overwritten here, so a candidate built with
			// valid set to false reports Invalid.
			candidate.Validity = valid ? CandidateValidity.Valid : CandidateValidity.Invalid;
			return candidate;
		}

		/// <summary>
		/// Resolves the given candidate for the suggested location.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="candidate">The candidate.</param>
		/// <param name="suggestedLocation">Specifies the suggested location of the port.</param>
		/// <returns>
		/// The candidate itself, if it is not <see cref="CandidateValidity.Dynamic"/>, otherwise a candidate for the suggested location.
		/// </returns>
		[NotNull]
		protected virtual IPortCandidate ResolveCandidate([NotNull]IInputModeContext context, [NotNull]PortCandidate candidate, PointD suggestedLocation)
		{
			if (candidate.Validity != CandidateValidity.Dynamic)
			{
				return candidate;
			}
			// Dynamic candidates are rebuilt here as a concrete candidate placed at the suggested
			// location, so the result no longer depends on the provider.
			return new PortCandidate(candidate.Owner)
					 {
						 Model = candidate.Model,
						 LocationModelParameter = candidate.LocationModelParameter,
						 Style = candidate.Style ?? Style,
						 PortTag = candidate.PortTag ?? Tag,
					 }.WithLocation(context, suggestedLocation);
		}

		/// <summary>
		/// Creates a new port with the properties of the specified candidate.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="candidate">The candidate to realize.</param>
		/// <returns>The existing port of the candidate or a new port with the properties of the given candidate.</returns>
		[NotNull]
		protected virtual IPort CreateInstance([NotNull]IInputModeContext context, [NotNull]PortCandidate candidate)
		{
			// A candidate that already wraps an existing port returns that port, so no duplicate
			// port is created for it.
			IPort instance = candidate.GetInstance();
			if (instance != null)
			{
				return instance;
			}
			// Non-dynamic candidates are copied into a plain PortCandidate so that the provider's
			// fallback style and tag are applied before the port is created.
			if (candidate.Validity != CandidateValidity.Dynamic)
			{
				return new PortCandidate(candidate.Owner)
				{
					Model = candidate.Model,
					LocationModelParameter = candidate.LocationModelParameter,
					Style = candidate.Style ?? Style,
					PortTag = candidate.PortTag ?? Tag
				}.CreateInstance(context);
			}
			// A dynamic candidate has no location until it is resolved through WithLocation, so it
			// cannot be turned into a port directly.
			throw new NotSupportedException("Cannot create instance of dynamic port candidate.");
		}

		/// <summary>
		/// Gets or sets a tag that may be transferred to ports this instance creates.
		/// </summary>
		/// 
		/// <remarks>
		/// The tag is used for candidates that do not specify a <see cref="PortCandidate.PortTag"/> of their own.
		/// </remarks>
		/// 
		/// <returns>An arbitrary object.</returns>
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <inheritdoc/>
		public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IPortCandidate target)
		{
			// Every query variant yields the same set; the target, source and edge arguments are
			// ignored unless a subclass overrides these methods.
			return GetPortCandidates(context);
		}

		/// <inheritdoc/>
		public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IPortCandidate source)
		{
			return GetPortCandidates(context);
		}

		/// <inheritdoc/>
		public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IEdge edge)
		{
			return GetPortCandidates(context);
		}

		/// <inheritdoc/>
		public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IEdge edge)
		{
			return GetPortCandidates(context);
		}

		/// <inheritdoc/>
		public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context)
		{
			return GetPortCandidates(context);
		}

		/// <inheritdoc/>
		public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context)
		{
			return GetPortCandidates(context);
		}

		/// <summary>
		/// A candidate with a fixed location parameter that sends resolution and port creation back
		/// to the owning provider, so overrides of ResolveCandidate and CreateInstance take effect.
		/// </summary>
		private sealed class LocationPortCandidate : PortCandidate
		{
			private readonly PortCandidateProviderBase provider;

			public LocationPortCandidate([NotNull] PortCandidateProviderBase outer, IPortOwner owner, IPortLocationModelParameter location)
				: base(owner, location)
			{
				provider = outer;
				Validity = CandidateValidity.Valid;
			}

			public override IPortCandidate WithLocation(IInputModeContext inputModeContext, PointD location)
			{
				return provider.ResolveCandidate(inputModeContext, this, location);
			}

			protected override IPort CreateInstance(IInputModeContext inputModeContext, IGraph graph, IPortLocationModelParameter parameter, IPortStyle style, object tag)
			{
				return provider.CreateInstance(inputModeContext, this);
			}
		}

		/// <summary>
		/// A candidate that keeps a model and a stored point; creating a port resolves the
		/// candidate at that point first, so the provider decides the final candidate.
		/// </summary>
		private sealed class ModelPortCandidate : PortCandidate
		{
			private readonly PortCandidateProviderBase provider;
			private readonly IPoint portLocation;

			public ModelPortCandidate([NotNull] PortCandidateProviderBase outer, IPortOwner owner, IPortLocationModel model, IPoint location)
				: base(owner, model)
			{
				provider = outer;
				portLocation = location;
				Validity = CandidateValidity.Valid;
			}

			public override IPortCandidate WithLocation(IInputModeContext inputModeContext, PointD location)
			{
				return provider.ResolveCandidate(inputModeContext, this, location);
			}

			protected override IPort CreateInstance(IInputModeContext inputModeContext, IGraph graph, IPortLocationModelParameter parameter, IPortStyle style, object tag)
			{
				// The stored point is converted to a PointD and passed through ResolveCandidate,
				// so a dynamic candidate becomes concrete before CreateInstance is called on it.
				IPortCandidate resolved = provider.ResolveCandidate(inputModeContext, this, PointExtensions.ToPointD(portLocation));
				if (resolved != this)
				{
					return resolved.CreateInstance(inputModeContext);
				}
				// A candidate that resolves to itself keeps no parameter, so one is made at the stored point.
				return base.CreateInstance(inputModeContext, graph, parameter ?? base.WithLocation(inputModeContext, PointExtensions.ToPointD(portLocation)).LocationModelParameter, style ?? provider.Style, tag ?? provider.Tag);
			}
		}
	}
}
