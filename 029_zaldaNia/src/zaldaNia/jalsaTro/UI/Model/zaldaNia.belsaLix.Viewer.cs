/*
 * Declares the contracts of a graph model: tables built from rows and columns, labels, ports,
 * edges, bends, folding views, undo units and clipboard contexts. The only executable code is the
 * partial class TypeSerializerFactory, which maps value types to XAML value serializers. Its
 * static constructor fills a dictionary of serializer instances once, before the type is first
 * used, and every lookup reads from that dictionary. The overloads that take a PropertyInfo or a
 * PropertyDescriptor pass the property's type on to the Type-based lookup. As an
 * IValueSerializerContext, the factory also exposes container, instance and property descriptor
 * values that only internal code can assign.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Converters;
namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Selects which kind of visual ITableVisualCreatorFactory.GetVisualCreator produces for a
	/// table node, because it is the type argument of that method.
	/// </summary>
	public enum TableInteraction
	{
		Selection,
		DragSource,
		DropTarget,
		Resize
	}
	/// <summary>
	/// Keeps rows and columns in two separate structures rooted at RootRow and RootColumn, and
	/// declares separate events for stripes and for labels. Every reference parameter except the
	/// tag objects is annotated as non-null.
	/// </summary>
	public interface ITable : zaldaNia.Support.ILookupable
	{
		[zaldaNia.Support.Annotations.NotNull]
		IRow AddRow([zaldaNia.Support.Annotations.NotNull] IRow owner, int index, double height, double minHeight, zaldaNia.Canvas.Geometry.Structs.InsetsD insets, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, [zaldaNia.Support.Annotations.CanBeNull] object tag);
		[zaldaNia.Support.Annotations.NotNull]
		ITableNodeColumn AddColumn([zaldaNia.Support.Annotations.NotNull] ITableNodeColumn owner, int index, double width, double minWidth, zaldaNia.Canvas.Geometry.Structs.InsetsD insets, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, [zaldaNia.Support.Annotations.CanBeNull] object tag);
		event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ISizedNode> StripeCreated;
		event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ISizedNode> StripeRemoved;
		/// <summary>
		/// The stripe setters take ISizedNode, so a single method signature serves every kind of
		/// stripe the implementation accepts.
		/// </summary>
		void SetStripeSize([zaldaNia.Support.Annotations.NotNull] ISizedNode stripe, double newSize);
		void SetStripeMinimumSize([zaldaNia.Support.Annotations.NotNull] ISizedNode stripe, double minimumSize);
		void SetStripeInsets([zaldaNia.Support.Annotations.NotNull] ISizedNode stripe, zaldaNia.Canvas.Geometry.Structs.InsetsD insets);
		void SetStyle([zaldaNia.Support.Annotations.NotNull] ISizedNode stripe, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style);
		event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ISizedNode> StripeChanged;
		/// <summary>
		/// Rows and columns each have their own SetParent overload, so the compiler rejects moving
		/// a row under a column owner or the reverse.
		/// </summary>
		void SetParent([zaldaNia.Support.Annotations.NotNull] IRow owner, [zaldaNia.Support.Annotations.NotNull] IRow row, int index);
		void SetParent([zaldaNia.Support.Annotations.NotNull] ITableNodeColumn owner, [zaldaNia.Support.Annotations.NotNull] ITableNodeColumn column, int index);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Geometry.IRectangle Layout { get; }
		void Remove([zaldaNia.Support.Annotations.NotNull] ISizedNode stripe);
		/// <summary>
		/// Because the DefaultValueAttribute gets a type and a string, the default is produced by
		/// converting "0" with that type's converter, not by comparing to the raw string.
		/// </summary>
		[DefaultValue(typeof(zaldaNia.Canvas.Geometry.Structs.InsetsD), "0")]
		zaldaNia.Canvas.Geometry.Structs.InsetsD Insets { get; set; }
		[DefaultValue(typeof(zaldaNia.Canvas.Geometry.Structs.PointD), "0,0")]
		zaldaNia.Canvas.Geometry.Structs.PointD RelativeLocation { get; set; }
		[zaldaNia.Support.Annotations.NotNull]
		ILabel AddLabel([zaldaNia.Support.Annotations.NotNull] ISizedNode item, [zaldaNia.Support.Annotations.NotNull] ILabelModelParameter labelModelParameter, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, [zaldaNia.Support.Annotations.NotNull] string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, object tag);
		void SetLabelText([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] string text);
		void Remove([zaldaNia.Support.Annotations.NotNull] ILabel label);
		void SetLabelPreferredSize([zaldaNia.Support.Annotations.NotNull] ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize);
		void SetLabelModelParameter([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModelParameter parameter);
		void SetStyle([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style);
		event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ILabel> LabelAdded;
		event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ILabel> LabelRemoved;
		event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<ILabel> LabelChanged;
		/// <summary>
		/// Both defaults properties carry the non-null annotation on get and set, so assigning null
		/// to them breaks the declared contract.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]IGroupNodeDefaults RowDefaults { get; set; }
		[zaldaNia.Support.Annotations.NotNull]IGroupNodeDefaults ColumnDefaults { get; set; }
		[zaldaNia.Support.Annotations.NotNull]IRow RootRow { get; }
		[zaldaNia.Support.Annotations.NotNull]ITableNodeColumn RootColumn { get; }
	}
	/// <summary>
	/// Carries the clipboard together with a source graph and a target graph. All three are
	/// annotated as non-null, so a consumer can read them without null checks.
	/// </summary>
	public interface IClipboardContext : zaldaNia.Support.ILookupable
	{
		[zaldaNia.Support.Annotations.NotNull]IClipboard Clipboard { get; }
		[zaldaNia.Support.Annotations.NotNull]IGraph SourceGraph { get; }
		[zaldaNia.Support.Annotations.NotNull]IGraph TargetGraph { get; }
	}
	/// <summary>
	/// FindPort may return null when nothing is found at the location. FindPorts is annotated
	/// non-null, so an empty result is expected as an empty sequence.
	/// </summary>
	public interface IPortFinder
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		IPort FindPort(zaldaNia.Canvas.Geometry.Structs.PointD location, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasContext ctx);
		[zaldaNia.Support.Annotations.NotNull]
		System.Collections.Generic.IEnumerable<IPort> FindPorts(zaldaNia.Canvas.Geometry.Structs.RectD box, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasContext ctx);
	}
	/// <summary>
	/// GetDescriptor is annotated CanBeNull, so callers must handle a null candidate for a label
	/// and parameter pair.
	/// </summary>
	public interface ILabelDescriptorProvider
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		ILabelCandidate GetDescriptor([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModelParameter parameter);
	}
	public interface ITableVisualCreatorFactory
	{
		zaldaNia.Canvas.Drawing.IVisualCreator GetVisualCreator(zaldaNia.Canvas.Input.IInputModeContext context, INode tableNode, TableInteraction type);
	}
}
namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// This is a flags enum in which All = 3 equals Incoming | Outgoing (1 | 2). A test such as
	/// (value &amp; Incoming) != 0 is therefore true for both Incoming and All, and false for None
	/// and Outgoing.
	/// </summary>
	[System.Flags]
	public enum AdjacencyType
	{
		None = 0,
		Incoming = 1,
		Outgoing = 2,
		All = 3
	}
	/// <summary>
	/// Declares one creator for the addition and one for the removal of each item kind. Only the
	/// bend-add variant receives an index, and the reconnect variant receives both former ports.
	/// </summary>
	public interface IUndoFactory
	{
		zaldaNia.Support.IUndoUnit CreateNodeAddUndo(INode node);
		zaldaNia.Support.IUndoUnit CreateEdgeAddUndo(IEdge edge);
		zaldaNia.Support.IUndoUnit CreatePortAddUndo(IPort port);
		zaldaNia.Support.IUndoUnit CreateLabelAddUndo(ILabel label);
		/// <summary>
		/// Unlike CreateBendRemoveUndo, this variant takes an index alongside the bend.
		/// </summary>
		zaldaNia.Support.IUndoUnit CreateBendAddUndo(IBend bend, int index);
		zaldaNia.Support.IUndoUnit CreateNodeRemoveUndo(INode node);
		zaldaNia.Support.IUndoUnit CreateEdgeRemoveUndo(IEdge edge);
		zaldaNia.Support.IUndoUnit CreateBendRemoveUndo(IBend bend);
		zaldaNia.Support.IUndoUnit CreatePortRemoveUndo(IPort port);
		zaldaNia.Support.IUndoUnit CreateLabelRemoveUndo(ILabel label);
		/// <summary>
		/// Receives the edge together with its former source and target ports.
		/// </summary>
		zaldaNia.Support.IUndoUnit CreateEdgeReconnectUndo(IEdge edge, IPort oldSource, IPort oldTarget);
	}
}
namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Inherits every label operation from ILabelOwner and adds style, bounds and per-port
	/// settings.
	/// </summary>
	public interface INodeEditor : ILabelOwner
	{
		void SetStyle(zaldaNia.jalsaTro.UI.Drawing.INodeStyle nodeStyle);
		void SetBounds(zaldaNia.Canvas.Geometry.Structs.RectD bounds);
		void SetPortLocationParameter([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] IPortLocationModelParameter locationParameter);
		void SetPortStyle([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle);
	}
	/// <summary>
	/// Pairs a Style property with a CloneStyle method and a ShareStyleInstance flag. Style, Ports
	/// and Labels are annotated non-null, while Size is a value type.
	/// </summary>
	public interface INodeModel
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.UI.Drawing.INodeStyle Style { get; set; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.UI.Drawing.INodeStyle CloneStyle();
		bool ShareStyleInstance { get; set; }
		[zaldaNia.Support.Annotations.NotNull]
		IPortDefaults Ports { get; set; }
		[zaldaNia.Support.Annotations.NotNull]
		ILabelDefaults Labels { get; set; }
		zaldaNia.Canvas.Geometry.Structs.SizeD Size { get; set; }
	}
	/// <summary>
	/// AddDummyEdge may return null. The two other methods take the dummy edge together with its
	/// list of master edges, which is annotated non-null.
	/// </summary>
	public interface IDummyEdgeHandler
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		IEdge AddDummyEdge([zaldaNia.Support.Annotations.NotNull] IEdgeConnector callback, [zaldaNia.Support.Annotations.NotNull] IFoldingView foldedGraph, [zaldaNia.Support.Annotations.NotNull] IEdge masterEdge, [zaldaNia.Support.Annotations.NotNull] INode localSourceNode, bool sourceDummy, [zaldaNia.Support.Annotations.NotNull] INode localTargetNode, bool targetDummy);
		void LinkDummyEdgeToMasters([zaldaNia.Support.Annotations.NotNull] IEdgeEditor callback, [zaldaNia.Support.Annotations.NotNull] IFoldingView foldedGraph, [zaldaNia.Support.Annotations.NotNull] IEdge localDummyEdge, [zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IList<IEdge> masterEdges);
		void CreateDummyEdgeAppearance([zaldaNia.Support.Annotations.NotNull] IEdgeEditor callback, [zaldaNia.Support.Annotations.NotNull] IFoldingView foldedGraph, [zaldaNia.Support.Annotations.NotNull] IEdge localDummyEdge, [zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IList<IEdge> masterEdges);
	}
	public interface ITableHandleFactory
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Drawing.IVisualTemplate CreateRowVisual();
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Drawing.IVisualTemplate CreateColumnVisual();
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Drawing.IVisualTemplate CreateStripeVisual();
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Drawing.IVisualTemplate CreateResizeVisual();
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Drawing.IVisualTemplate CreateSelectionVisual();
	}
}
namespace zaldaNia.jalsaTro.UI.Model {
	public interface ILabelModelParameterFactory
	{
		[zaldaNia.Support.Annotations.NotNull]
		ILabelModelParameter CreateLabelModelParameter([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelLayoutTranslator model, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Geometry.IOrientedRectangle labelLayout);
	}
	/// <summary>
	/// Bends and Style carry the non-null annotation, but SourcePort and TargetPort do not.
	/// </summary>
	public interface IEdge : IPortOwner, ILabeledItem
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Model.IListEnumerable<IBend> Bends { get; }
		IPort SourcePort { get; }
		IPort TargetPort { get; }
		[zaldaNia.Support.Annotations.NotNull]zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style { get; }
	}
	/// <summary>
	/// Read-only view of a label candidate: a flag plus three numeric values, and no setters.
	/// </summary>
	public interface ILabelCandidate
	{
		bool ExternalCandidate { get; }
		double EdgeOverlapPenalty { get; }
		double NodeOverlapPenalty { get; }
		double Profit { get; }
	}
	/// <summary>
	/// Inherits every label operation from ILabelOwner and adds bend editing plus per-end settings
	/// for the source and target port parameters, styles and tags.
	/// </summary>
	public interface IEdgeEditor : ILabelOwner
	{
		void SetStyle([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle edgeStyle);
		[zaldaNia.Support.Annotations.NotNull]
		IBend AddBend(int index, zaldaNia.Canvas.Geometry.Structs.PointD location);
		void SetBendLocation([zaldaNia.Support.Annotations.NotNull] IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD location);
		void RemoveBend([zaldaNia.Support.Annotations.NotNull] IBend bend);
		void ClearBends();
		void SetSourceLocationParameter([zaldaNia.Support.Annotations.NotNull] IPortLocationModelParameter locationParameter);
		void SetTargetLocationParameter([zaldaNia.Support.Annotations.NotNull] IPortLocationModelParameter locationParameter);
		void SetSourcePortStyle([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle);
		void SetTargetPortStyle([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle);
		void SetTag([zaldaNia.Support.Annotations.CanBeNull] object newTag);
		void SetSourceTag([zaldaNia.Support.Annotations.CanBeNull] object newTag);
		void SetTargetTag([zaldaNia.Support.Annotations.CanBeNull] object newTag);
	}
	public interface IPortOwner : zaldaNia.Canvas.Model.IModelItem
	{
		[zaldaNia.Support.Annotations.NotNull]zaldaNia.Canvas.Model.IListEnumerable<IPort> Ports { get; }
	}
	public interface IBend : zaldaNia.Canvas.Model.IModelItem
	{
		IEdge Owner { get; }
		[zaldaNia.Support.Annotations.NotNull]zaldaNia.Canvas.Geometry.LocationD Location { get; }
	}
	/// <summary>
	/// Inherits ICloneable, so any parameter can be copied through Clone, and Supports tests
	/// whether a given label can use the parameter.
	/// </summary>
	public interface ILabelModelParameter : System.ICloneable
	{
		[zaldaNia.Support.Annotations.NotNull]ILabelLayoutTranslator Model { get; }
		bool Supports([zaldaNia.Support.Annotations.NotNull] ILabel label);
	}
	public interface ILabelOwner
	{
		void ClearLabels();
		[zaldaNia.Support.Annotations.NotNull]ILabel AddLabel([zaldaNia.Support.Annotations.NotNull] ILabelModelParameter labelModelParameter, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, [zaldaNia.Support.Annotations.NotNull] string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, [zaldaNia.Support.Annotations.CanBeNull] object tag);
		void SetLabelText([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] string text);
		void SetLabelTag([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.CanBeNull] object newTag);
		void SetLabelModelParameter([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModelParameter parameter);
		void SetLabelSize([zaldaNia.Support.Annotations.NotNull] ILabel label, double width, double height);
		void SetStyle([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style);
		void RemoveLabel([zaldaNia.Support.Annotations.NotNull] ILabel label);
	}
	/// <summary>
	/// Is itself a selection model of ISizedNode and also exposes separate models for rows and
	/// columns. Two flags govern mixed selections and selections across tables.
	/// </summary>
	public interface ITableSelection : zaldaNia.Canvas.Model.ISelectionModel<ISizedNode>
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Model.ISelectionModel<IRow> SelectedRows { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Model.ISelectionModel<ITableNodeColumn> SelectedColumns { get; }
		bool MixedSelectionAllowed { get; set; }
		bool CrossTableSelectionAllowed { get; set; }
		[zaldaNia.Support.Annotations.NotNull]zaldaNia.Canvas.Model.ICollectionModel<ISizedNode> SelectedStripes { get; }
	}
	/// <summary>
	/// FindOwnedItem and FindOriginalItem are constrained to reference types that implement
	/// IModelItem, which lets them return null when there is no match.
	/// </summary>
	public interface IFoldingView : zaldaNia.Support.ILookupable, System.ComponentModel.INotifyPropertyChanged
	{
		bool CanSetLocalRoot(INode masterGroupNode);
		[zaldaNia.Support.Annotations.NotNull] IFoldingManager Manager { get; }
		[zaldaNia.Support.Annotations.NotNull] IGraph Graph { get; }
		[zaldaNia.Support.Annotations.NotNull] IGroupManager Navigator { get; }
		bool AutoSwitchToAncestor { get; set; }
		bool Invalid { get; }
		bool EnqueueNavigationalUndoUnits { get; set; }
		[zaldaNia.Support.Annotations.NotNull]IHierarchy<INode> Hierarchy { get; }
		INode LocalRoot { get; set; }
		void Expand(INode groupNode);
		void Collapse([zaldaNia.Support.Annotations.NotNull] INode groupNode);
		bool IsExpandable([zaldaNia.Support.Annotations.NotNull] INode groupNode);
		[zaldaNia.Support.Annotations.CanBeNull]T FindOwnedItem<T>(T item) where T : class, zaldaNia.Canvas.Model.IModelItem;
		bool Contains(zaldaNia.Canvas.Model.IModelItem item);
		[zaldaNia.Support.Annotations.NotNull]System.Collections.Generic.IEnumerable<IEdge> GetMasterEdges(IEdge dummyEdge);
		[zaldaNia.Support.Annotations.CanBeNull]T FindOriginalItem<T>(T item) where T : class, zaldaNia.Canvas.Model.IModelItem;
		void Dispose();
	}
	/// <summary>
	/// Receives the port and its previous parameter, so the new parameter has to be read from the
	/// port itself.
	/// </summary>
	public delegate void PortParameterChangedHandler(IPort port, IPortLocationModelParameter oldParameter);
	public interface IPort : zaldaNia.Canvas.Model.IModelItem
	{
		IPortOwner Owner { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Geometry.LocationD Location { get; }
		[zaldaNia.Support.Annotations.NotNull]zaldaNia.jalsaTro.UI.Drawing.IPortStyle Style { get; }
		[zaldaNia.Support.Annotations.NotNull]IPortLocationModelParameter LocationModelParameter { get; }
	}
	public interface ILabelParameterProvider
	{
		[zaldaNia.Support.Annotations.NotNull]
		System.Collections.Generic.IEnumerable<ILabelModelParameter> GetParameters([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelLayoutTranslator model);
	}
	/// <summary>
	/// Like the neighbouring handlers, this one passes only the old value. The current value is
	/// read from the item.
	/// </summary>
	public delegate void LabelPreferredSizeChangedHandler(ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD oldPreferredSize);
	public delegate void BendLocationChangedHandler(IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD oldLocation);
	public delegate void LabelTextChangedHandler(ILabel label, string oldText);
	public delegate void ItemCopiedHandler([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IModelItem original, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IModelItem copy);
	/// <summary>
	/// The class constraint on T applies to the payload type of ItemEventArgs.
	/// </summary>
	public delegate void ItemEventHandler<T>(object source, ItemEventArgs<T> eventArgs) where T : class;
}
namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Reports the key and value types of a key-value pairing as runtime Type objects.
	/// </summary>
	public interface IKeyValueTypes
	{
		Type KeyType { get; }
		Type ValueType { get; }
	}
}
namespace zaldaNia.jalsaTro.GraphML.Xaml {
	public partial class TypeSerializerFactory : IValueSerializerContext
	{
		/// <summary>
		/// Each registered type is mapped to a single serializer instance, which every factory
		/// object and every lookup shares. Assigning through the indexer instead of calling Add
		/// means a repeated key replaces the earlier entry rather than throwing.
		/// </summary>
		static TypeSerializerFactory() {
			TypeSerializerFactory.serializers = new Dictionary<Type, ValueSerializer>();
			TypeSerializerFactory.serializers[typeof(Brush)] = new BrushValueSerializer();
			TypeSerializerFactory.serializers[typeof(zaldaNia.Canvas.Geometry.Structs.PointD)] = new PointValueSerializer();
			TypeSerializerFactory.serializers[typeof(zaldaNia.Canvas.Geometry.Structs.RectD)] = new RectValueSerializer();
			TypeSerializerFactory.serializers[typeof(zaldaNia.Canvas.Geometry.Structs.SizeD)] = new SizeValueSerializer();
			TypeSerializerFactory.serializers[typeof(Pen)] = new PenValueSerializer();
			TypeSerializerFactory.serializers[typeof(Color)] = new ColorValueSerializer();
			TypeSerializerFactory.serializers[typeof(Matrix)] = new MatrixValueSerializer();
			TypeSerializerFactory.serializers[typeof(MemberInfo)] = new MemberInfoValueSerializer();
			TypeSerializerFactory.serializers[typeof(Type)] = new TypeValueSerializer();
			// Only List<double> and its subclasses match this key. An IList<double> argument does
			// not, because List<double> is not assignable from IList<double>.
			TypeSerializerFactory.serializers[typeof(List<double>)] = new DoubleCollectionValueSerializer();
			// Color is a struct but not a primitive, so Color[] needs this explicit entry. The
			// array fallback in GetValueSerializerFor would not produce a serializer for it.
			TypeSerializerFactory.serializers[typeof(Color[])] = new ArrayValueSerializer<Color>();
			TypeSerializerFactory.serializers[typeof(ImageSource)] = new ImageSourceValueSerializer();
		}
		/// <summary>
		/// Code outside the class reaches this constructor only through a derived class.
		/// </summary>
		protected TypeSerializerFactory() {
		}
		/// <summary>
		/// Returns true for every call, which tells an ITypeDescriptorContext caller that the
		/// change may go ahead.
		/// </summary>
		public bool OnComponentChanging() {
			return true;
		}
		public void ResetState() {
		}
		/// <summary>
		/// The implementation is explicit, so this method is reachable only through the interface,
		/// and it hands off to ResetState, which has an empty body here.
		/// </summary>
		void ITypeDescriptorContext.OnComponentChanged() {
			ResetState();
		}
		/// <summary>
		/// Container, Instance and PropertyDescriptor are publicly readable but can only be
		/// assigned by code in the same assembly.
		/// </summary>
		public System.ComponentModel.IContainer Container {
			get {
				return this.container;
			}
			internal set {
				this.container = value;
			}
		}
		public object Instance {
			get {
				return instance;
			}
			internal set {
				instance = value;
			}
		}
		public PropertyDescriptor PropertyDescriptor {
			get {
				return propertyDescriptor;
			}
			internal set {
				propertyDescriptor = value;
			}
		}
		/// <summary>
		/// Resolution order is exact key, then the most specific registered type the argument is
		/// assignable to, then primitive or enum arrays. Any other type, such as an array of a class type,
		/// yields null, and callers must handle that.
		/// </summary>
		public virtual ValueSerializer GetValueSerializerFor(Type type) {
			ValueSerializer serializer;
			// An exact match returns at once. For example, typeof(Color) hits its entry here and
			// never reaches the scan below.
			if (TypeSerializerFactory.serializers.TryGetValue(type, out serializer)) {
				return serializer;
			}
			// Several registered types could accept the same argument, for example Type and
			// MemberInfo. The most specific one wins, so a runtime type object gets the Type
			// serializer rather than the MemberInfo one.
			Type bestKey = null;
			foreach (KeyValuePair<Type, ValueSerializer> entry in TypeSerializerFactory.serializers) {
				Type key = entry.Key;
				// The scan keeps a key only when it accepts the argument and is at least as
				// specific as the current best. For example, a class derived from Brush matches
				// only the Brush key and gets BrushValueSerializer. Among matching keys that are
				// unrelated to each other, the one enumerated first is kept.
				if (key.IsAssignableFrom(type) && (bestKey == null || bestKey.IsAssignableFrom(key))) {
					bestKey = key;
				}
			}
			if (bestKey != null) {
				return TypeSerializerFactory.serializers[bestKey];
			}
			// Arrays reach this point only when no registered key accepted them.
			if (type.IsArray) {
				Type elementType = type.GetElementType();
				if (elementType.IsPrimitive || elementType.IsEnum) {
					// A new ArrayValueSerializer of the element type is created on every call and
					// never stored in the dictionary. For example, typeof(int[]) returns a fresh
					// ArrayValueSerializer<int> each time, whereas typeof(string[]) falls through
					// to null because string is neither a primitive nor an enum.
					return (ValueSerializer)Activator.CreateInstance(typeof(ArrayValueSerializer<>).MakeGenericType(new Type[] {
						elementType
					}));
				}
			}
			return null;
		}
		/// <summary>
		/// Passes the property's type to the virtual Type overload, so overriding that overload
		/// also changes what this one returns.
		/// </summary>
		public virtual ValueSerializer GetValueSerializerFor(PropertyInfo descriptor) {
			return GetValueSerializerFor(descriptor.PropertyType);
		}
		/// <summary>
		/// Unlike the PropertyInfo overload, this one is not virtual. It still routes through the
		/// virtual Type overload.
		/// </summary>
		public ValueSerializer GetValueSerializerFor(PropertyDescriptor descriptor) {
			return GetValueSerializerFor(descriptor.PropertyType);
		}
		/// <summary>
		/// Returns null for every service type, so any caller that asks this context for a service
		/// through IServiceProvider gets nothing back unless a subclass overrides the method.
		/// </summary>
		public virtual object GetService(Type serviceType) {
			return null;
		}
	}
}
