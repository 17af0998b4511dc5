/*
 * Draws a selection indicator for an oriented rectangle by instantiating a WPF DataTemplate and
 * positioning it on the canvas so that it matches the rectangle's anchor, up vector and size.
 * Install resolves the template, asks GetBounds for the box and registers a canvas object whose
 * descriptor is the nested RectangleVisualCreator. That descriptor holds one mutable
 * OrientedRectangle2 which every Get... call overwrites with the user object. The returned bounds
 * provider, visibility test, hit testable and visual creator therefore all read the box that was
 * set last. UpdateVisual reuses a single-child layer, converts the box into view coordinates and
 * hands it to ApplyBoundsTransform.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;

namespace zaldaNia.Canvas.Drawing {
	/// <summary>
	/// A selection paintable that is suited for selecting oriented rectangles.
	/// </summary>
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class OrientedRectangleSelectionPaintable : CanvasItemModel, HighlightPaintableKey, FocusPaintableKey {
		/// <summary>
		/// Shared by all instances and loaded by the first constructor call; because of the "as"
		/// cast it stays null if the dictionary entry is missing or is not a DataTemplate.
		/// </summary>
		private static DataTemplate _defaultSelectionTemplate;

		/// <summary>
		/// Identifies the <see cref="RectangleTemplate"/> resource in a <see cref="ResourceDictionary"/>.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ResourceKey TemplateKey = 
      new ComponentResourceKey(typeof(OrientedRectangleSelectionPaintable), "TemplateKey");

		private readonly IOrientedAnchor _bounds;
		private DataTemplate _template;
		/// <summary>
		/// Set by the RectangleTemplate setter, including the one Install uses, so a template is
		/// resolved from canvas resources only on the first Install unless a caller already
		/// assigned one.
		/// </summary>
		private bool _templateIsSet;

		/// <summary>
		/// Creates a new instance of the OrientedRectangleSelectionPaintable class.
		/// </summary>
		public OrientedRectangleSelectionPaintable() {
			if (_defaultSelectionTemplate == null) {
				_defaultSelectionTemplate =
					Resources.GetDictionary()["OrientedRectangleSelectionPaintable.Template"] as DataTemplate;
			}
			// Every new instance starts with the shared default, which the canvas resource or an
			// explicit setter may replace later.
			_template = _defaultSelectionTemplate;
		}

		/// <summary>
		/// Creates a new instance of the OrientedRectangleSelectionPaintable class.
		/// </summary>
		/// <param name="bounds">The bounds to draw the selection indicator for.</param>
		public OrientedRectangleSelectionPaintable(IOrientedAnchor bounds) : this() {
			// The parameterless constructor leaves this null, so Install registers nothing unless
			// GetBounds is overridden.
			_bounds = bounds;
		}

		/// <summary>
		/// Gets / sets the template for the selection indicator.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public DataTemplate RectangleTemplate {
			get {
				return _template;
			}
			set {
				_template = value;
				_templateIsSet = true;
			}
		}

    /// <inheritdoc/>
    public void Install(ICanvasInstallContext context, object item) {
			CanvasControl canvas = context.Canvas;
			if (!_templateIsSet) {
				// Fallback order: a resource found under GetTemplateKey on the canvas, then the
				// shared default template.
				RectangleTemplate = canvas.TryGetResource(GetTemplateKey()) as DataTemplate ?? _defaultSelectionTemplate;
			}
			IOrientedAnchor box = GetBounds(item);
			// A null box means no canvas object is added for this item.
			if (box != null) {
				context.RegisterCanvasObject(canvas.Add(box, CreateVisualCreator(RectangleTemplate), context.CanvasObjectGroup));
			}
		}

		/// <summary>
		/// Creates the descriptor that provides the <see cref="IVisualCreator"/>, <see cref="IBoundsProvider"/>,
		/// <see cref="IVisibilityTest"/> and <see cref="IHitTestable"/> for the drawn bounds.
		/// </summary>
		public virtual ICanvasObjectDescriptor CreateVisualCreator(DataTemplate template) {
			return new RectangleVisualCreator(template);
		}

		/// <summary>
		/// Returns the resource key of the <see cref="DataTemplate"/> for the selection indicator visual.
		/// The default is to return the <see cref="TemplateKey"/>
		/// </summary>
		[NotNull]
		protected virtual ResourceKey GetTemplateKey() {
			return TemplateKey;
		}

		/// <summary>
		/// Creates or returns the <see cref="IOrientedAnchor"/> bounds for the given model.
		/// </summary>
		/// <param name="userObject">The user object.</param>
		/// <returns>The selection bounds.</returns>
		protected virtual IOrientedAnchor GetBounds(object userObject) {
			return _bounds;
		}

		/// <summary>
		/// One instance is created per Install, so its shared box belongs to a single canvas
		/// object.
		/// </summary>
		private class RectangleVisualCreator : ICanvasObjectDescriptor, IVisualCreator {
			private readonly DataTemplate _template;
			private readonly DrawableShape _boundsProvider;
			private readonly OrientedRectangle2 _nodeBox;

			public RectangleVisualCreator(DataTemplate template) {
				_template = template;
				_nodeBox = OrientedRectangle2.Create();
				// The same drawable shape wraps _nodeBox and serves as bounds provider, visibility
				// test and hit testable, so it always reflects the most recent Set call.
				_boundsProvider = DrawableShape.CreateOrientedRectangle(_nodeBox);
				_boundsProvider.Pen = Pens.Blue;
			}

			public IVisualCreator GetVisualCreator(object forUserObject) {
				// The cast throws if the user object is not an IOrientedAnchor; Install adds the
				// box itself as the user object.
				_nodeBox.Set((IOrientedAnchor) forUserObject);
				return this;
			}

			public bool Accepts(ICanvasObject canvasObject, ICanvasContext context) {
				// Returning true lets the canvas keep using this descriptor for every object it is
				// asked about.
				return true;
			}

			public IBoundsProvider GetBoundsProvider(object forUserObject) {
				_nodeBox.Set((IOrientedAnchor) forUserObject);
				return _boundsProvider;
			}

			public IVisibilityTest GetVisibilityTest(object forUserObject) {
				_nodeBox.Set((IOrientedAnchor) forUserObject);
				return _boundsProvider;
			}

			public IHitTestable GetHitTestable(object forUserObject) {
				_nodeBox.Set((IOrientedAnchor) forUserObject);
				return _boundsProvider;
			}

			public Visual CreateVisual(IPaintContext ctx) {
				CanvasLayer container = new CanvasLayer();
				// If the template produces no element, CreateVisual returns null and nothing is
				// drawn.
				FrameworkElement rectangle = CanvasControl.CreateTemplateElement(_template, new PointD(0, 0));
				if (rectangle != null) {
					container.Children.Add(rectangle);
					// The new layer goes through UpdateVisual so that size and transform are set
					// on the same path as later updates.
					return UpdateVisual(ctx, container);
				}
				return null;
			}

			internal static void ApplyBoundsTransform(FrameworkElement visual, IOrientedAnchor box, bool allowFlip) {
				// An up vector with Y of -1 is the unrotated case, and the anchor is the
				// lower-left corner; for example anchor (10,50) and size 20x30 give the rect
				// (10,20,20,30). A non-identity render transform is removed, while an identity
				// MatrixTransform is left in place.
				if (box.UpY == -1) {
					Rect rect = new Rect(box.AnchorX, box.AnchorY - box.Height, box.Width, box.Height);
					WindowsExtensions.SetBounds(visual, rect);
					Transform renderTransform = visual.RenderTransform;
					if (renderTransform is MatrixTransform) {
						if (((MatrixTransform) renderTransform).Matrix.IsIdentity) {
							return;
						}
					}
					visual.RenderTransform = null;
					return;
				}

				Matrix2D localTransform;
				// The flip branch needs allowFlip and a downward-pointing box; UpdateVisual always
				// passes false.
				if (allowFlip && box.UpY > 0) {
					WindowsExtensions.SetBounds(visual, new Rect(0, 0, box.Width, box.Height));
					localTransform = new Matrix2D();
					localTransform.Translate(new PointD(-box.Width*0.5, -box.Height*0.5), InsertMode.Append);
					localTransform.Scale(-1, -1, InsertMode.Append);
					localTransform.Translate(new PointD(box.Width*0.5, -box.Height*0.5), InsertMode.Append);
					localTransform.Concatenate(new Matrix2D(-box.UpY, -box.UpX, box.UpX, -box.UpY, 0, 0), InsertMode.Prepend);
					localTransform.Translate(new PointD(box.AnchorX, box.AnchorY), InsertMode.Append);
				} else {
					WindowsExtensions.SetBounds(visual, new Rect(0, -box.Height, box.Width, box.Height));
					// For up (0,-1) the matrix is the identity with offset (0,-Height), and the
					// following translation yields a total offset of (AnchorX, AnchorY).
					localTransform = new Matrix2D(-box.UpY, -box.UpX, box.UpX, -box.UpY, box.UpX*box.Height,
													box.UpY*box.Height);
					localTransform.Translate(new PointD(box.AnchorX, box.AnchorY + box.Height), InsertMode.Append);
				}

				var pt = visual.RenderTransform as MatrixTransform;
				var m = (Matrix) localTransform;
				if (pt == null) {
					pt = new MatrixTransform {Matrix = m};
					visual.RenderTransform = pt;
				} else {
					Matrix current = pt.Matrix;
					// The matrix is replaced only when an entry differs by more than 0.001, so
					// tiny numeric noise does not reassign the render transform.
					if (!current.Equals(m) &&
						(Differs(current.OffsetX, m.OffsetX) || Differs(current.OffsetY, m.OffsetY) ||
						 Differs(current.M11, m.M11) || Differs(current.M22, m.M22) ||
						 Differs(current.M21, m.M21) || Differs(current.M12, m.M12))) {
						// A frozen transform cannot be modified, so a clone receives the new
						// matrix.
						if (pt.IsFrozen) {
							pt = pt.Clone();
						}
						pt.Matrix = m;
						visual.RenderTransform = pt;
					}
				}
			}

			private static bool Differs(double d1, double d2) {
				// Exact equality is checked first; beyond that, for example, 1.0 and 1.0005 do not
				// count as different.
				if (d1 == d2) {
					return false;
				}
				return Math.Abs(d1 - d2) > 0.001;
			}

			public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) {
				var visual1 = oldVisual as CanvasLayer;
				// Only a layer with exactly one child is reused; any other old visual causes a
				// rebuild through CreateVisual.
				if(visual1 != null && visual1.Children.Count == 1) {
					var presenter = visual1.Children[0] as FrameworkElement;
					if (presenter != null) {
						Transform viewTransform = ctx.ViewTransform;
						visual1.Transform = viewTransform;
						PointD a = new PointD(_nodeBox.Anchor);
						// Both the anchor and anchor plus up vector are mapped to view
						// coordinates, so the view's rotation or flip is reflected in the new up
						// direction, which is normalized again below.
						PointD end = a + OrientedRectangleExtensions.GetUpVector(_nodeBox); 
						a = ctx.WorldToView(a);
						end = ctx.WorldToView(end);

						OrientedRectangle2 bounds = new OrientedRectangle2();
						OrientedRectangleExtensions.SetUpVector(bounds, (end - a).Normalized);
						OrientedRectangleExtensions.SetAnchor(bounds, a);
						// The size is scaled by Zoom to match the view-space anchor; for example a
						// width of 40 at zoom 2 gives 80.
						bounds.Width = this._nodeBox.Width*ctx.Zoom;
						bounds.Height = this._nodeBox.Height*ctx.Zoom;
						presenter.Width = bounds.Width;
						presenter.Height = bounds.Height;

						WindowsExtensions.SetBounds(presenter, new Rect(0, 0, bounds.Width, bounds.Height));
						// allowFlip is false, so an upside-down box is drawn rotated rather than
						// mirrored.
						ApplyBoundsTransform(presenter, bounds, false);
						return visual1;
					}
				}
				return CreateVisual(ctx);
			}
		}
	}
}
