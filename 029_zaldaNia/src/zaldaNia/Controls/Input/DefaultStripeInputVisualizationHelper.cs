using System;
using System.Reflection;
using System.Windows;
using zaldaNia.Geometry;
using zxGs;

#nullable enable

namespace zaldaNia.Controls.Input {
  /// <summary>
  /// Default implementation of <see cref="xxA0"/>.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class DefaultStripeInputVisualizationHelper : xxA0 {
    private readonly MxHz stripe;

    private DataTemplate resizeStripeTemplate;
    private DataTemplate selectedStripeTemplate;
    private DataTemplate dragSourceStripeTemplate;
    private DataTemplate dropTargetStripeTemplate;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public static readonly ResourceKey ResizeStripeTemplateKey =
        new ComponentResourceKey(typeof (DefaultStripeInputVisualizationHelper), "ResizeStripeTemplateKey");
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public static readonly ResourceKey SelectedStripeTemplateKey =
        new ComponentResourceKey(typeof (DefaultStripeInputVisualizationHelper), "SelectedStripeTemplateKey");
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public static readonly ResourceKey DragSourceStripeTemplateKey =
        new ComponentResourceKey(typeof (DefaultStripeInputVisualizationHelper), "DragSourceStripeTemplateKey");
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public static readonly ResourceKey DropTargetStripeTemplateKey =
        new ComponentResourceKey(typeof (DefaultStripeInputVisualizationHelper), "DropTargetStripeTemplateKey");

    /// <summary>
    /// Initializes a new <see cref="DefaultStripeInputVisualizationHelper"/> instance.
    /// The member <paramref name="stripe"/> denotes the <see cref="MxHz"/>.
    /// </summary>
    public DefaultStripeInputVisualizationHelper([Fxfb] MxHz stripe) {
      // The stripe is stored once and handed to every feedback created later, so it must not be
      // null.
      if (stripe == null) throw new ArgumentNullException(nameof(stripe));

      this.stripe = stripe;
    }

    public mx2Q F057(ex9E context, zaldaNia.Graph.INode node, JVU2 type) {
      DataTemplate template = P09U(context, type);
      // Only the drop target uses the adjusting feedback. A null template gives the shared
      // fx2C.Ex2q value instead of a visual.
      return template != null
                 ? type == JVU2.DropTarget ? new DefaultStripeFeedback(stripe, node, template, context) : new LVU1(stripe, node, template)
                 : fx2C.Ex2q;
    }

    // Using the context, provide those templates that have been assigned, and take the defaults if applicable
    [CanBeNull]
    protected virtual DataTemplate P09U([Fxfb] ex9E context, JVU2 type) => type switch {
        JVU2.Selection => SxYO ?? FindTemplate(context, SelectedStripeTemplateKey),
        JVU2.DragSource => SxYN ?? FindTemplate(context, DragSourceStripeTemplateKey),
        JVU2.DropTarget => sxY6 ?? FindTemplate(context, DropTargetStripeTemplateKey),
        JVU2.Resize => ExYQ ?? FindTemplate(context, ResizeStripeTemplateKey),
        _ => throw new ArgumentOutOfRangeException(nameof(type))
    };

    private static DataTemplate FindTemplate(ex9E context, ResourceKey key) {
      // Without a resource source there is no themed fallback, so an unassigned template yields
      // null.
      return context.Q0Zo != null
                 ? (DataTemplate)context.Q0Zo.zxIV(key)
                 : null;
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> that is used to visualize a stripe that is resized.
    /// </summary>
    [CanBeNull]
    public DataTemplate ExYQ {
      get => resizeStripeTemplate;
      set => resizeStripeTemplate = value;
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> that is used to visualize the selected stripe.
    /// </summary>
    [CanBeNull]
    public DataTemplate SxYO {
      get => selectedStripeTemplate;
      set => selectedStripeTemplate = value;
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> that is used to visualize the drag source for a
    /// stripe.
    /// </summary>
    [CanBeNull]
    public DataTemplate SxYN {
      get => dragSourceStripeTemplate;
      set => dragSourceStripeTemplate = value;
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> that is used to visualize the drop target for a
    /// stripe.
    /// </summary>
    [CanBeNull]
    public DataTemplate sxY6 {
      get => dropTargetStripeTemplate;
      set => dropTargetStripeTemplate = value;
    }

    private class DefaultStripeFeedback : LVU1 {
      private readonly ex9E contextLookup;

      public DefaultStripeFeedback(MxHz stripe, zaldaNia.Graph.INode node, DataTemplate template, ex9E contextLookup)
        : base(stripe, node, template) {
        this.contextLookup = contextLookup;
      }

      /// <summary>
      /// The size aspect is read from the context on every call, so the highlight follows the
      /// current insertion position.
      /// </summary>
      protected override RectD J0Ha() {
        RectD baseResult = base.J0Ha();
        return AdjustForSizeAspect(
          baseResult,
          contextLookup.Lookup(typeof (iS8X?)) as iS8X?,
          a());
      }

      /// <summary>
      /// Grows or shifts the base bounds by half the stripe extent so the drop highlight lines up
      /// with the insertion position. A null aspect leaves the bounds unchanged, and any unmatched
      /// stripe type gives an empty rectangle.
      /// </summary>
      private static RectD AdjustForSizeAspect(RectD rect, iS8X? sizeAspect, MxHz stripe) {
        if(sizeAspect == null)
          return rect;

        switch(sizeAspect.Value) {
          // A negative top inset grows the bounds upward by half their height. For example, a
          // rectangle 40 high gains 20 above.
          case zxGs.iS8X.Width when stripe is uxTH: return rect.HxrN(new InsetsD(0, -rect.Height/2, 0, 0));
          // A negative left inset grows the bounds leftward by half their width.
          case iS8X.Width when stripe is kxHu: return rect.HxrN(new InsetsD(-rect.Width/2, 0, 0, 0));
          case iS8X.Width: return RectD.Empty;

          // For a Height aspect the stripe's own insets are added back on the cross axis, so the
          // highlight also covers the header area.
          case iS8X.Height when stripe is uxTH:
            InsetsD insets = stripe.Insets;
            return rect.HxrN(new InsetsD(-insets.Left, 0, -insets.Right, 0));
          case iS8X.Height when stripe is kxHu:
            InsetsD lateralInsets = stripe.Insets;
            return rect.HxrN(new InsetsD(0, -lateralInsets.Top, 0, -lateralInsets.Bottom));
          case iS8X.Height: return RectD.Empty;

          // For Both, the bounds grow by half their extent on the far side (bottom or right)
          // instead of the near side.
          case iS8X.Both when stripe is uxTH: return rect.HxrN(new InsetsD(0, 0, 0, -rect.Height/2));
          case iS8X.Both when stripe is kxHu: return rect.HxrN(new InsetsD(0, 0, -rect.Width/2, 0));
          case iS8X.Both: return RectD.Empty;
          // None, like an unmatched stripe type, hides the highlight by returning an empty
          // rectangle.
          case iS8X.None: return RectD.Empty;
          // Values outside the listed cases keep the unadjusted bounds.
          default: return rect;
        }
      }
    }
  }
}
