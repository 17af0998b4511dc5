using System;
using System.Reflection;
using System.Windows;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Input;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Helps to create visual representations for stripes during input for a straightforward default.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class DefaultStripeInputVisualizationHelper : ITableVisualProvider {
    /// <summary>
    /// The <see cref="ResourceKey"/> for the <see cref="ResizeStripeTemplate"/> that is to be
    /// used for the visualization of stripes that are about to be resized.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey ResizeStripeTemplateKey =
        new ComponentResourceKey(typeof(DefaultStripeInputVisualizationHelper), "ResizeStripeTemplateKey");
    /// <summary>
    /// The <see cref="ResourceKey"/> for the <see cref="SelectedStripeTemplate"/> that is to be
    /// used for the visualization of selected stripes that are about to be moved.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey SelectedStripeTemplateKey =
        new ComponentResourceKey(typeof(DefaultStripeInputVisualizationHelper), "SelectedStripeTemplateKey");
    /// <summary>
    /// The <see cref="ResourceKey"/> for the <see cref="DragSourceStripeTemplate"/> that is to be
    /// used for the visualization of stripes that initiated a drag move operation.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey DragSourceStripeTemplateKey =
        new ComponentResourceKey(typeof(DefaultStripeInputVisualizationHelper), "DragSourceStripeTemplateKey");
    /// <summary>
    /// The <see cref="ResourceKey"/> for the <see cref="DropTargetStripeTemplate"/> that is to be
    /// used for the visualization of drop targets during drag and drop moves.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ResourceKey DropTargetStripeTemplateKey =
        new ComponentResourceKey(typeof(DefaultStripeInputVisualizationHelper), "DropTargetStripeTemplateKey");
    private readonly IStripe stripe;

    private DataTemplate resizeStripeTemplate;
    private DataTemplate selectedStripeTemplate;
    private DataTemplate dragSourceStripeTemplate;
    private DataTemplate dropTargetStripeTemplate;

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="stripe">The stripe this instance is bound to.</param>
    public DefaultStripeInputVisualizationHelper(IStripe stripe) {
      // The stripe is fixed for the life of this helper, and every visual creator it returns draws
      // this same stripe.
      this.stripe = stripe;
    }

    /// <summary>
    /// Returns the specific visual creators.
    /// </summary>
    /// <seealso cref="GetStripeTemplate"/>
    public IVisualCreator GetVisualCreator(IInputModeContext context, INode tableNode, VisualRole type) {
      var dataTemplate = GetStripeTemplate(context, type);
      if(dataTemplate != null) {
        // Only drop targets use the context-aware creator, since their shape depends on the
        // reparent gesture currently stored in the context.
        if(type == VisualRole.DropTarget) {
          return new LookupStripeVisualCreator(stripe, tableNode, dataTemplate, context);
        }
        return new StripeVisualCreator(stripe, tableNode, dataTemplate);
      }
      // Without any template, a creator that produces nothing is returned, never null.
      return NullVisualProvider.Instance;
    }

    /// <summary>
    /// Returns the <see cref="DataTemplate"/> to be used for the visualization of stripes during
    /// a concrete input operation.
    /// </summary>
    /// <param name="context">The input context.</param>
    /// <param name="type">The type of input helper to return a template for.</param>
    /// <returns>A data template to be used for the visualization of a stripe.</returns>
    protected DataTemplate GetStripeTemplate(IInputModeContext context,
        VisualRole type) {
      // An explicitly set template takes precedence. Otherwise the template is looked up in the
      // canvas resources under the matching key. If that lookup yields null, GetVisualCreator
      // falls back to the null creator.
      switch(type) {
        case VisualRole.Selection:
          // A resource of another type under this key makes the cast throw.
          return SelectedStripeTemplate ?? (DataTemplate)context.CanvasControl.TryFindResource(SelectedStripeTemplateKey);
        case VisualRole.Resize:
          return ResizeStripeTemplate ?? (DataTemplate)context.CanvasControl.TryFindResource(ResizeStripeTemplateKey);
        case VisualRole.DropTarget:
          return DropTargetStripeTemplate ?? (DataTemplate)context.CanvasControl.TryFindResource(DropTargetStripeTemplateKey);
        case VisualRole.DragSource:
          return DragSourceStripeTemplate ?? (DataTemplate)context.CanvasControl.TryFindResource(DragSourceStripeTemplateKey);
        default:
          // Any VisualRole outside these four values is rejected here.
          throw new ArgumentOutOfRangeException("type");
      }
    }

    /// <summary>
    /// Gets or sets the data template for the visualization of stripes that are about to be resized.
    /// If <c>null</c>, the default data template is used.
    /// </summary>
    public DataTemplate ResizeStripeTemplate {
      get {
        return resizeStripeTemplate;
      }
      set {
        resizeStripeTemplate = value;
      }
    }

    /// <summary>
    /// Gets or sets the data template for the visualization of selected stripes that are about to be moved.
    /// If <c>null</c>, the default data template is used.
    /// </summary>
    public DataTemplate SelectedStripeTemplate {
      get {
        return selectedStripeTemplate;
      }
      set {
        selectedStripeTemplate = value;
      }
    }

    /// <summary>
    /// Gets or sets the data template for the visualization of stripes that initiated a drag move operation.
    /// If <c>null</c>, the default data template is used.
    /// </summary>
    public DataTemplate DragSourceStripeTemplate {
      get {
        return dragSourceStripeTemplate;
      }
      set {
        dragSourceStripeTemplate = value;
      }
    }

    /// <summary>
    /// Gets or sets the data template for the visualization of drop targets during drag and drop moves.
    /// If <c>null</c>, the default data template is used.
    /// </summary>
    public DataTemplate DropTargetStripeTemplate {
      get {
        return dropTargetStripeTemplate;
      }
      set {
        dropTargetStripeTemplate = value;
      }
    }

    private class LookupStripeVisualCreator : StripeVisualCreator {
      private readonly IInputModeContext context;

      public LookupStripeVisualCreator(IStripe stripe, INode node, DataTemplate template, IInputModeContext context)
          : base(stripe, node, template) {
        this.context = context;
      }

      protected override RectD GetBounds() {
        var rectD = base.GetBounds();
        var positionLookup = context.Lookup(typeof (ReparentGesture?)) as ReparentGesture?;
        // Drop-target bounds depend on the gesture found in the context at each call. When no
        // gesture is present, the plain stripe bounds are used.
        return GetDropPositionAugmentedBounds(rectD, positionLookup, this.GetStripe());
      }

      private static RectD GetDropPositionAugmentedBounds(
          RectD baseBounds, ReparentGesture? position, IStripe stripe) {
        // Only a gesture found in the context changes the bounds; otherwise the unmodified base
        // bounds are returned.
        if(position != null) {
          switch(position.Value) {
            case ReparentGesture.InsertBefore:
              if(stripe is TableRow) {
                // Negative insets shrink the rectangle. This inflate cuts away half the row height
                // from one side only. For example, a row 40 high yields a 20-high band on the side
                // of the gesture.
                return baseBounds.InflateByInsets(new InsetsD(0, 0, 0, -baseBounds.Height / 2.0));
              } else if(stripe is TableColumn) {
                // Same halving for columns, applied to the width. A column 60 wide gives a 30-wide
                // band.
                return baseBounds.InflateByInsets(new InsetsD(0, 0, -baseBounds.Width / 2.0, 0));
              }
              // A stripe that is neither a row nor a column gets empty bounds here, as it does for
              // every gesture below.
              return RectD.Empty;
            case ReparentGesture.InsertAfter:
              if(stripe is TableRow) {
                // Mirror of the InsertBefore case. Half of the height is removed from the opposite
                // side.
                return baseBounds.InflateByInsets(new InsetsD(0, -baseBounds.Height / 2.0, 0, 0));
              } else if(stripe is TableColumn) {
                return baseBounds.InflateByInsets(new InsetsD(-baseBounds.Width / 2.0, 0, 0, 0));
              }
              return RectD.Empty;
            case ReparentGesture.AddChild:
              var insets = stripe.Insets;
              if(stripe is TableRow) {
                // Adding as a child trims the stripe's own insets. A row loses its left and right
                // insets; a column loses its top and bottom ones. For example, a row with left
                // inset 10 and right inset 0 becomes 10 narrower, starting 10 further right.
                return baseBounds.InflateByInsets(new InsetsD(-insets.Left, 0, -insets.Right, 0));
              } else if(stripe is TableColumn) {
                return baseBounds.InflateByInsets(new InsetsD(0, -insets.Top, 0, -insets.Bottom));
              }
              return RectD.Empty;
            case ReparentGesture.Invalid:
              // An invalid drop position shows nothing, because the bounds are empty.
              return RectD.Empty;
          }
        }
        return baseBounds;
      }
    }
  }
}
