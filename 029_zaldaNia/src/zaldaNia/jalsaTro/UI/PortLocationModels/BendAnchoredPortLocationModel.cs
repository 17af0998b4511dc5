using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Markup;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Model;
using IEdge = zaldaNia.jalsaTro.UI.Model.IEdge;
using IPortLocationModel = zaldaNia.jalsaTro.UI.Model.IPortLocationModel;
using IBend = zaldaNia.jalsaTro.UI.Model.IBend;
using IPortLocationModelParameter = zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter;
using IPort = zaldaNia.jalsaTro.UI.Model.IPort;
using IPortOwner = zaldaNia.jalsaTro.UI.Model.IPortOwner;
namespace zaldaNia.jalsaTro.UI.PortLocationModels
{
	/// <summary>
	/// Anchor model that uses the edge path and its bends to define the position of the port.
	/// </summary>
	/// <remarks>
	/// <p>
	/// The position of the port is determined by the <b>index</b> of the anchor bend, interpreted
	/// as (signed) value of a <see cref="global::System.Collections.Generic.List{T}"/> indexer. 
	/// Note that this means that index zero refers to the first bend in the list of bends, while 
	/// a negative index, such as -1, refers to the last bend in the list and -2 refers to the
	/// second-last bend.
	/// </p>
	/// <p>
	/// If the edge has no bends, the port is located at the midpoint between the locations of the
	/// source and target ports of the edge.
	/// </p>
	/// </remarks>
	 [global::zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization,
		global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public sealed class BendAnchoredPortLocationModel : IPortLocationModel
	{
		[global::zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization(ContainerTypes = new []{typeof(BendAnchoredPortLocationModel)})]
		internal sealed class BendParameter : IPortLocationModelParameter, IMarkupProvider {
			readonly IPortLocationModel model;
			internal readonly int bendIndex;

			internal BendParameter(IPortLocationModel model, int bendIndex)
			{
				this.model = model;
				this.bendIndex = bendIndex;
			}

			public object Clone()
			{
				return this;
			}

			public IPortLocationModel Model
			{
				get { return model; }
			}

			public bool Supports(IPortOwner portOwner) {
				return portOwner is IEdge;
			}

			MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context)
			{
				int convertedBendIndex = bendIndex < 0 ? (-bendIndex - 1) : bendIndex;
				return new BendAnchoredParameterExtension(convertedBendIndex, bendIndex >= 0);
			}
		}

		/// <summary>
		/// Gets a singleton instance of this model.
		/// </summary>
		[global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly BendAnchoredPortLocationModel Instance = new BendAnchoredPortLocationModel();


		/// <summary>
		/// A parameter instance representing the port at the first bend of the edge's path.
		/// </summary>
		[global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly IPortLocationModelParameter FirstBend = Instance.CreateBendParameter(0);
		/// <summary>
		/// A parameter instance representing the port at the last bend of the edge's path.
		/// </summary>
		[global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public static readonly IPortLocationModelParameter LastBend = Instance.CreateReverseBendParameter(0);

		/// <summary>
		/// Always returns <see langword="null"/>.
		/// </summary>
		/// <param name="type">Ignored.</param>
		public object Lookup(Type type)
		{
			return null;
		}

		[ThreadStatic] static HashSet<IPort> portsInProgress;

		/// <summary>
		/// Gets the location of a parameterized model for a given port.
		/// </summary>
		/// <param name="port">The port to calculate the location for.</param>
		/// <param name="parameter">The parameterized model.</param>
		/// <returns>The location of a given port using a given parameterized model.</returns>
		public PointD GetLocation(IPort port, IPortLocationModelParameter parameter)
		{
			var pp = (BendParameter) parameter;
			var edge = port.Owner as IEdge;
			if (edge != null) {
				var bends = edge.Bends;
				if (bends.Count == 0) {
					if(portsInProgress == null) {
						try
						{
							portsInProgress = new HashSet<IPort>();
							portsInProgress.Add(port);
							return (edge.SourcePort.Location.ToPointD() +
							        edge.TargetPort.Location.ToPointD()) * 0.5;
						}
						finally
						{
							if (portsInProgress != null)
							{
								portsInProgress.Remove(port);
								if (portsInProgress.Count == 0)
								{
									portsInProgress = null;
								}
							}
						}
					}
					else
					{
						if (!portsInProgress.Contains(port))
						{
							portsInProgress.Add(port);
							try
							{
								return (edge.SourcePort.Location.ToPointD() +
								        edge.TargetPort.Location.ToPointD()) * 0.5;
							}
							finally
							{
								if (portsInProgress != null)
								{
									portsInProgress.Remove(port);
									if (portsInProgress.Count == 0)
									{
										portsInProgress = null;
									}
								}
							}
						}
					}
					return PointD.Origin;
				}
				int index = pp.bendIndex;
				if (index >= 0) {
					index = Math.Min(bends.Count - 1, index);
				} else {
					index = Math.Max(0, bends.Count + index);
				}
				return bends[index].Location.ToPointD();
			}
			return PointD.Origin;
		}

		/// <summary>
		/// Creates a parameter instance that anchors the port at the bend of the given <paramref name="bendIndex"/>.
		/// </summary>
		/// <param name="bendIndex">The index of the bend at which to anchor the port, with zero based indexing.</param>
		public IPortLocationModelParameter CreateBendParameter(int bendIndex)
		{
			return new BendParameter(this, bendIndex);
		}

		/// <summary>
		/// Creates a parameter instance that anchors the port at the bend of the given <paramref name="bendIndex"/> counting from the end of bends list,
		/// with zero based indexing.
		/// </summary>
		/// <param name="bendIndex">The index of the bend at which to anchor the port, counted from the end of the bends list.</param>
		public IPortLocationModelParameter CreateReverseBendParameter(int bendIndex)
		{
			return new BendParameter(this, -(1 + bendIndex));
		}
		/// <summary>
		/// Creates a parameter that yields a location that is closest to
		/// the specified location.
		/// </summary>
		/// <param name="portOwner">The owner of the port to construct a parameter for.</param>
		/// <param name="location">The world coordinates to construct a parameter for.</param>
		/// <returns>
		///   <see cref="FirstBend"/> if the given owner is not an edge or it does not have any bend.
		/// </returns>
		/// <remarks>
		/// This method finds the bend on the path of the given port owner that is closest to <paramref name="location"/>.
		/// </remarks>
		public IPortLocationModelParameter CreateParameter(IPortOwner portOwner, PointD location)
		{
			if (portOwner is IEdge) {
				IEdge edge = (IEdge)portOwner;
				IListEnumerable<IBend> bends = edge.Bends;
				int cp = bends.Count;
				if (cp > 0) {
					double minDist = double.MaxValue;
					int idx = 0, minIndex = 0;
					foreach (IBend bend in bends) {
						double d = (location - bend.Location.ToPointD()).SquaredVectorLength;
						if (d < minDist) {
							minDist = d;
							minIndex = idx;
						}
						idx++;
					}
					if (minIndex == 0) {
						return FirstBend;
					}
					if (minIndex == cp - 1) {
						return LastBend;
					}
					if (minIndex < cp / 2) {
						return CreateBendParameter(minIndex);
					}
					return CreateReverseBendParameter(cp - 1 - minIndex);
				}
			}
			return FirstBend;
		}

		/// <inheritdoc cref="GetContext"/>
		public ILookupSource GetContext(IPort port, IPortLocationModelParameter parameter)
		{
			return Lookups.Empty;
		}
	}
}
