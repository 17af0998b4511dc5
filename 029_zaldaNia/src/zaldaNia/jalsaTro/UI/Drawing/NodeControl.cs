namespace zaldaNia.jalsaTro.UI.Drawing
{
	using System;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using zaldaNia.jalsaTro.UI.Model;
	using zaldaNia.Canvas;
	using zaldaNia.Canvas.Drawing;
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support;
	using zaldaNia.Support.Annotations;
	using zaldaNia.Support.Extensions;
	using zaldaNia.Support.Windows;

	/// <summary>
	/// Represents a component that visualizes an <see cref="INode" />.
	/// </summary>
	/// <remarks>
	///		<para>
	///			The size of this component follows the layout of the node and its content is the user tag
	///			of the node.
	///		</para>
	///		<para>
	///			In most cases, this component is created by the
	///			<see cref="NodeControlNodeStyle" /> implementation of the <see cref="INodeStyle" /> interface.
	///		</para>
	/// </remarks>
	/// <seealso cref="NodeControlNodeStyle"/>
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers=false)]
	public class NodeControl : SelectableItemControl<INode>
	{
		private object content;

		/// <summary>
		/// Command that may be used to update the <see cref="INode.Layout"/> of the associated <see cref="INode" />
		/// according to the <see cref="Size"/>.
		/// </summary>
		/// <remarks>
		/// The parameter is interpreted as a new size.
		/// </remarks>
		public static readonly RoutedUICommand UpdateNodeSizeCommand;
		
		/// <summary>
		/// Identifies the <see cref="DependencyProperty"/> for the <see cref="AutoUpdateNodeSize"/> Property.
		/// </summary>
		/// <remarks>
		/// If this property is set to true, the control will request an update of the size of its model item every time
		/// the desired size of a child changes.
		/// </remarks>
		public static readonly DependencyProperty AutoUpdateNodeSizeProperty =
			DependencyProperty.Register(
			"AutoUpdateNodeSize",
			typeof (bool),
			typeof (NodeControl),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

		static NodeControl()
		{
			// Created here rather than in the field initializer; the default style key is then
			// overridden so the control picks up the theme style keyed by its type.
			UpdateNodeSizeCommand = new RoutedUICommand("Update Node Size", "UpdateNodeSize", typeof(NodeControl));

			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeControl),
				new FrameworkPropertyMetadata(typeof(NodeControl)));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeControl"/> class.
		/// </summary>
		public NodeControl()
		{
		}

		/// <summary>
		/// Internal accessor to surpass the protection level of InitializeFromStyle().
		/// </summary>
		/// <param name="ctx">render context, may be null</param>
		/// <param name="node">node in question</param>
		/// <param name="style">The style.</param>
		internal new void UpdateItemState(IPaintContext ctx, INode node, IStyle<INode> style)
		{
			// The cast throws if the style passed is not an INodeControlStyle.
			InitializeFromStyle(ctx, node, (INodeControlStyle) style);
		}

		/// <summary>
		/// Internal accessor to surpass protection level of UpdateFromStyle().
		/// </summary>
		/// <param name="ctx">render context, may be null</param>
		/// <param name="node">node in question.</param>
		/// <param name="style">The style.</param>
		internal void Refresh(IPaintContext ctx, INode node, IStyle<INode> style)
		{
			UpdateFromStyle(ctx, node, (INodeControlStyle) style);
		}

		/// <summary>
		/// Property indicating the automatic update of the <see cref="INode.Layout"/> of
		/// the <see cref="SelectableItemControl{TModelItem}.Item"/> corresponding to the <see cref="FrameworkElement.DesiredSize"/>
		/// of this control
		/// </summary>
		/// <value>True if the node layout is to be updated, false otherwise.</value>
		public bool AutoUpdateNodeSize
		{
			get { return (bool) GetValue(AutoUpdateNodeSizeProperty); }
			set { SetValue(AutoUpdateNodeSizeProperty, value); }
		}

		/// <summary>
		/// Measures the this element.
		/// </summary>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The desired size.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			if(AutoUpdateNodeSize)
			{
				// With auto sizing, the children are measured against the maximum size rather than
				// the space offered, so the content's natural size drives the node size.
				return base.MeasureOverride(new Size(MaxWidth, MaxHeight));	
			}
			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Executes the <see cref="UpdateNodeSizeCommand"/> with the new desired size if
		/// <see cref="AutoUpdateNodeSize"/> is enabled.
		/// </summary>
		/// <param name="child">The child whose desired size changed.</param>
		protected override void OnChildDesiredSizeChanged(UIElement child)
		{
			base.OnChildDesiredSizeChanged(child);
			if (AutoUpdateNodeSize)
			{
				// Width and Height are cleared for the measure so the explicit layout size does
				// not cap DesiredSize, then restored so the control keeps matching the layout
				// until the command resizes the node.
				if (!IsMeasureValid)
				{
					var oldWidth = Width;
					var oldHeight = Height;
					Width = Height = double.NaN;
					Measure(new Size(MaxWidth, MaxHeight));
					Width = oldWidth;
					Height = oldHeight;
				}
				// Runs on every child size change while enabled, even when the measure was already
				// valid.
				UpdateNodeSizeCommand.Execute(DesiredSize, this);
			}
		}

		/// <summary>
		/// Called when the <see cref="SelectableItemControl{TModelItem}.Item"/> is changed.
		/// </summary>
		/// <param name="ctx">The render context.</param>
		/// <param name="node">The node.</param>
		/// <param name="style">The style.</param>
		protected virtual void InitializeFromStyle([CanBeNull] IPaintContext ctx, [NotNull] INode node, [NotNull] INodeControlStyle style)
		{
			// The canvas is stored before Item and the base update so later steps can use it for
			// the tag lookup.
			Canvas = ctx != null ? ctx.Canvas : null;
			Item = node;
			base.UpdateItemState(ctx, node, style);
			// Size comes before content, so the content is laid out against the node's current
			// size.
			UpdateSizeFromLayout(node);
			UpdateContentFromTag(style, node);
		}

		/// <summary>
		/// Called when the model item in question or its style changed.
		/// </summary>
		/// <param name="ctx">The render context.</param>
		/// <param name="node">The node.</param>
		/// <param name="style">The style.</param>
		protected virtual void UpdateFromStyle([CanBeNull] IPaintContext ctx, [NotNull] INode node, [NotNull] INodeControlStyle style)
		{
			base.UpdateItemState(ctx, node, style);
			UpdateSizeFromLayout(node);
			UpdateContentFromTag(style, node);
		}

		/// <summary>
		/// Called when the <see cref="SelectableItemControl{TModelItem}.Item"/> is changed or updated. This method sets the current
		/// <c>Content</c> according to the used style.
		/// </summary>
		/// <remarks>
		/// The corresponding user tag provider is asked for a user tag via
		/// <see cref="IUserTagProvider.GetUserTag"/>. The tag
		/// is set as the <c>Content</c> of this visual
		/// </remarks>
		/// <param name="style">The style.</param>
		/// <param name="node">The node.</param>
		protected virtual void UpdateContentFromTag([NotNull] INodeControlStyle style, [NotNull] INode node)
		{
			var tagProvider = style.UserTagProvider;
			var tagItem = node;
			ILookupSource ctx = Canvas;
			if (ctx == null)
			{
				// Providers get an empty lookup instead of null when the control is not on a
				// canvas.
				ctx = Lookups.Empty;
			}
			var tag = tagProvider.GetUserTag(tagItem, ctx);
			// Reference comparison: Content is only reassigned when a different tag object
			// arrives, which avoids rebuilding the templated content.
			if (content != tag)
			{
				content = tag;
				Content = tag;
			}
		}

		/// <summary>
		/// Called when the <see cref="SelectableItemControl{TModelItem}.Item" /> is changed or updated.
		/// The size and bounds of this control are set to the layout of the node.
		/// </summary>
		/// <param name="node">The node.</param>
		protected virtual void UpdateSizeFromLayout([NotNull] INode node)
		{
			var width = node.Layout.Width;
			var height = node.Layout.Height;
			// Applies if either dimension is non-negative; the negative one is clamped to 0. For
			// example width 40, height -1 gives 40 by 0.
			if (width >= 0 || height >= 0)
			{
				if (Width != width)
					Width = Math.Max(0, width);
				if (Height != height)
					Height = Math.Max(0, height);
				// Bounds use the layout's position and the clamped size.
				WindowsExtensions.SetBounds(this, new Rect(node.Layout.X, node.Layout.Y, Math.Max(0, width), Math.Max(0, height)));
			}
		}
	}
}
