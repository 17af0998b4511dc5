/*
 * A standalone port that keeps its position as a location-model parameter, along with style,
 * owner, tag and labels, and answers capability queries through Lookup. Lookup asks the
 * replaceable LookupImplementation first and uses its own answers only when that yields null.
 * SetLocation moves the port through an IMutablePoint found by lookup or, failing that, by asking
 * the location model for a new parameter for the owner.
 */
using System;
using System.Runtime.CompilerServices;
using zaldaNia.Geometry;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;
using zaldaNia.Utils;

namespace zaldaNia.Graph
{
	[MarkupExtensionConverter(typeof(PortHostRootPortRelocationSupportConverter))]
	public class PortHostRoot : IPort, ILabelOwner, IModelItem, ILookup, IPortCandidateProvider
	{
		private IPortLocationModelParameter myparam;

		private IPortLocation mySelfAwarePortLocation;

		private IListEnumerable<ILabel> labels;

		private IPortStyle style;

		private IPortOwner owner;

		private object tag;

		private ILookup myLookup;

		public PortHostRoot([CanBeNull] IPortOwner owner, [SafeForDependencyAnalysis] IPortLocationModelParameter locationParameter)
		{
			// Setting the parameter through SetLocationParameter makes a null parameter throw
			// ArgumentNullException at construction.
			LookupImplementation = new LookupChainLink(new LookupCallback(PortLookupDefaults.Instance.Lookup), this);
			SetLocationParameter(locationParameter);
			Owner = owner;
			Style = VoidPortStyle.Instance;
			Labels = EmptyListEnumerable<ILabel>.Instance;
		}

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

		[SpecialName]
		public IPortLocationModelParameter GetParameter()
		{
			return myparam;
		}

		[SpecialName]
		public void SetLocationParameter(IPortLocationModelParameter parameter)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException();
			}
			myparam = parameter;
		}

		public IPortOwner Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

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

		public IListEnumerable<ILabel> Labels
		{
			get
			{
				return labels;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				labels = value;
			}
		}

		public virtual object Lookup(Type type)
		{
			object result;
			// With no chain set, the port answers only for types it implements itself, and then
			// returns itself.
			if (LookupImplementation != null)
			{
				result = LookupImplementation.Lookup(type);
			}
			else
			{
				result = type.IsInstanceOfType(this) ? this : null;
			}
			if (result != null)
			{
				return result;
			}
			if (type == typeof(IPortCandidateProvider))
			{
				return this;
			}
			if (type == typeof(DelegatingMapper))
			{
				return PortStateMapper.Instance;
			}
			// The mutable point comes from the location model's context for this port and its
			// current parameter; if the context returns null, the remaining checks run and the
			// result is null.
			if (type == typeof(IMutablePoint))
			{
				object contextResult = myparam.PortLocationModel.GetContext(this, myparam).Lookup(type);
				if (contextResult != null)
				{
					return contextResult;
				}
			}
			if (type == typeof(IPortLocation))
			{
				// The relocation support is created on first request and cached, so later
				// IPortLocation lookups get the same object.
				if (mySelfAwarePortLocation == null)
				{
					mySelfAwarePortLocation = new PortHostRootPortRelocationSupport(this);
				}
				return mySelfAwarePortLocation;
			}
			return null;
		}

		public void SetLocation(PointD location)
		{
			IMutablePoint point = LookupExtensions.Get<IMutablePoint>(this);
			if (point == null)
			{
				if (Owner != null)
				{
					myparam = myparam.PortLocationModel.CreateParameter(Owner, location);
				}
			}
			else
			{
				point.X = location.X;
				point.Y = location.Y;
			}
		}

		[CanBeNull]
		public ILookup LookupImplementation
		{
			get
			{
				return myLookup;
			}
			set
			{
				myLookup = value;
			}
		}
	}
}
