using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Controls {

  /// <summary>
  /// Model class that describes the visual representation of an <see cref="IPortCandidate"/> using data templates.
  /// </summary>
  /// <seealso cref="IPortCandidate"/>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class DefaultPortCandidateDescriptor : ICanvasObjectDescriptor, IVisualCreator, ICanvasObjectBoundsProvider, IHitTestable, IVisibilityTestable, IBoxCandidate, IPathCandidate {
    /// <summary>
    /// Shared mutable location that each Get* call overwrites, so the returned instance reflects
    /// only the most recently queried candidate.
    /// </summary>
    readonly MutablePoint location = new MutablePoint(0,0);
    private bool _isValid;
    private object _tag;
    private DataTemplate[] templates;

    /// <summary>Initializes an instance of <see cref="DefaultPortCandidateDescriptor"/>.</summary>
    public DefaultPortCandidateDescriptor() {
      Size = 3.0;
    }

    /// <summary>
    /// When set to true, the candidate's visual will be shown in its focused state.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool CurrentCandidate { get; set; }


    /// <summary>Whether the candidate's visual ignores the zoom level for its size.</summary>
    [DefaultValue(false)]
    public bool IgnoreZoomForSize { get; set; }

    /// <summary>The size of the visual in pixels in view space.</summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double Size { get; set; }

    /// <summary>
    /// Takes the location, validity and tag from the given port candidate and returns this instance as the requested type,
    /// or <see langword="null"/> if the candidate has no location yet.
    /// </summary>
    private T GetDescriptorBase<T>(object context) where T : class {
      // The context must be an IPortCandidate; any other object makes this cast throw
      // InvalidCastException.
      var candidate = (IPortCandidate)context;
      IPort port = candidate.Port;
      // Validity and tag are captured before the location check, so they are updated even when
      // null is returned.
      _isValid = candidate.Validity == PortCandidateValidity.Valid;
      _tag = candidate.Tag;
      if (port != null) {
        MutablePointExtensions.Relocate(location, PortExtensions.GetLocation(port));
        return this as T;
      }
      // A candidate without a port and with Dynamic validity has no fixed location, so the caller
      // falls back to an empty or never-hit implementation.
      if (candidate.Validity != PortCandidateValidity.Dynamic) {
        MutablePointExtensions.Relocate(location,
          PortExtensions.GetLocation(new SimplePort(candidate.Owner, candidate.LocationParameter))
          );
        return this as T;
      }
      return null;
    }


    /// <summary>
    /// Sets the data template that is used for the visual of the state identified by the given resource key.
    /// </summary>
    /// <param name="resourceKey">The resource key of the template. Must be one of the keys declared on this type.</param>
    /// <param name="template">The data template used to create the visual.</param>
    /// <seealso cref="CandidateDrawingValidNonFocusedKey"/>
    /// <seealso cref="CandidateDrawingValidFocusedKey"/>
    /// <seealso cref="CandidateDrawingInvalidNonFocusedKey"/>
    /// <seealso cref="CandidateDrawingInvalidFocusedKey"/>
    public void SetTemplate(ResourceKey resourceKey, DataTemplate template) {
      if (templates == null) {
        // Five slots mark templates that were set explicitly but not yet merged; PrepareTemplates
        // recognizes this length and rebuilds a four-slot array.
        templates = new DataTemplate[5];
      }
      int index;
      if (ReferenceEquals(resourceKey, CandidateDrawingValidFocusedKey)) {
        index = 0;
      } else if (ReferenceEquals(resourceKey, CandidateDrawingValidNonFocusedKey)) {
        index = 1;
      } else if (ReferenceEquals(resourceKey, CandidateDrawingInvalidFocusedKey)) {
        index = 2;
      } else if (ReferenceEquals(resourceKey, CandidateDrawingInvalidNonFocusedKey)) {
        index = 3;
      } else {
        // Keys are compared by reference, so only the static key instances of this type are
        // accepted, not equal keys created elsewhere.
        throw new ArgumentException("Unknown resource key " + resourceKey, nameof(resourceKey));
      }
      templates[index] = template;
    }


    /// <summary>
    /// Initializes the internal template array to use the appropriate templates from either the canvas control's resources
    /// or the default template defined by this class.
    /// </summary>
    private void PrepareTemplates(IRenderContext context) {
      // A length of 4 means the templates were already resolved, so later calls skip the resource
      // lookups until SetTemplate is called on a fresh instance.
      if (templates == null || templates.Length == 5) {
        DataTemplate[] array = templates;
        templates = new DataTemplate[4];
        DataTemplate dataTemplate = null;
        var canvasControl = context.CanvasControl;
        if (canvasControl != null) {
          dataTemplate = canvasControl.FindResourceOrNull(CandidateDrawingValidFocusedKey) as DataTemplate;
        }
        if (dataTemplate == null) {
          dataTemplate = GetDefaultTemplate();
        }
        // An explicitly set template wins over the canvas resource, which in turn wins over the
        // library default.
        templates[0] = ((array != null) ? (array[0] ?? dataTemplate) : dataTemplate);
        if (canvasControl != null) {
          dataTemplate = (canvasControl.FindResourceOrNull(CandidateDrawingValidNonFocusedKey) as DataTemplate);
        }
        if (dataTemplate == null) {
          dataTemplate = GetDefaultTemplate();
        }
        templates[1] = ((array != null) ? (array[1] ?? dataTemplate) : dataTemplate);
        if (canvasControl != null) {
          dataTemplate = (canvasControl.FindResourceOrNull(CandidateDrawingInvalidFocusedKey) as DataTemplate);
        }
        if (dataTemplate == null) {
          dataTemplate = GetDefaultTemplate();
        }
        templates[2] = ((array != null) ? (array[2] ?? dataTemplate) : dataTemplate);
        if (canvasControl != null) {
          dataTemplate = (canvasControl.FindResourceOrNull(CandidateDrawingInvalidNonFocusedKey) as DataTemplate);
        }
        if (dataTemplate == null) {
          dataTemplate = GetDefaultTemplate();
        }
        templates[3] = ((array != null) ? (array[3] ?? dataTemplate) : dataTemplate);
      }
    }

    /// <summary>
    /// Returns this class' default <see cref="DataTemplate"/> from the library's default resources.
    /// </summary>
    private DataTemplate GetDefaultTemplate() {
      return DefaultResources.GetResources()["DefaultPortCandidateDescriptor.CandidateDrawing"] as DataTemplate;
    }

    /// <summary>
    /// The template index follows validity first and focus second: 0 valid focused, 1 valid
    /// unfocused, 2 invalid focused, 3 invalid unfocused.
    /// </summary>
    Visual IVisualCreator.UpdateVisual(IRenderContext context, Visual oldVisual) {
      PrepareTemplates(context);
      var visual = oldVisual as CanvasControlDrawingVisual;
      if (visual != null) {
        return visual.UpdateVisual(
          context, this,
          _isValid ?
          CurrentCandidate ? templates[0] : templates[1]
          : CurrentCandidate ? templates[2] : templates[3], location.X, location.Y, _tag
        );
      } else {
        // An old visual of another type cannot be reused, so a new one is created.
        return ((IVisualCreator)this).CreateVisual(context);
      }
    }

    Visual IVisualCreator.CreateVisual(IRenderContext context) {
      PrepareTemplates(context);
      return new CanvasControlDrawingVisual().UpdateVisual(
        context, this,
        _isValid ?
        CurrentCandidate ? templates[0] : templates[1]
        : CurrentCandidate ? templates[2] : templates[3], location.X, location.Y, _tag
      );
    }

    /// <inheritdoc/>
    public IVisualCreator GetVisualCreator(object context) {
      // Returning this instance means the visual creator reads the location stored by this call.
      return GetDescriptorBase<IVisualCreator>(context) ?? EmptyVisualCreator.Instance;
    }

    /// <inheritdoc/>
    public bool IsValid(ICanvasContext context, ICanvasObject canvasObject) {
      // Always true, so an existing visual is never discarded on validity grounds.
      return true;
    }

    /// <inheritdoc/>
    public ICanvasObjectBoundsProvider GetBoundsProvider(object context) {
      return GetDescriptorBase<ICanvasObjectBoundsProvider>(context) ?? EmptyBoundsProvider.Instance;
    }

    /// <inheritdoc/>
    public IVisibilityTestable GetVisibilityTestable(object context) {
      return GetDescriptorBase<IVisibilityTestable>(context) ?? NeverVisibleTestable.Instance;
    }

    /// <inheritdoc/>
    public IHitTestable GetHitTestable(object context) {
      return GetDescriptorBase<IHitTestable>(context) ?? NeverHitTestable.Instance;
    }

    RectD ICanvasObjectBoundsProvider.GetBounds(ICanvasContext context) {
      // The bounds are at least 30 view pixels wide and converted to world units; at zoom 2 with
      // Size 3, d = 30 / 2 = 15, centred on the location.
      var d = Math.Max(30.0, Size) / context.ZoomWithDpi;
      return new RectD(location.X - d * 0.5, location.Y - d * 0.5, d, d);
    }

    bool IHitTestable.IsHit(IInputModeContext context, PointD p) {
      var dx = p.X - location.X;
      var dy = p.Y - location.Y;
      var d = Math.Max(30.0, Size);
      // The test compares each axis against the full size, so the hit area is twice the width of
      // the bounds; at zoom 1 it spans 60 by 60 around the location.
      return (Math.Abs(dx) < d / context.ZoomWithDpi && Math.Abs(dy) < d / context.ZoomWithDpi);
    }

    bool IVisibilityTestable.IsVisible(ICanvasContext context, RectD rect) {
      var d = (Math.Max(30.0, Size) + 1.0) / context.ZoomWithDpi;
      // The rectangle is a square of width d centred on the location.
      return rect.Intersects(new RectD(location.X - d * 0.5, location.Y - d * 0.5, d, d));
    }

    bool IBoxCandidate.IsInBox(IInputModeContext context, RectD box) {
      // Only the centre point is tested, with zero tolerance, so a candidate counts only when its
      // location lies inside the box.
      return box.Contains(new PointD((IPoint)location), 0);
    }

    bool IPathCandidate.IsInPath(IInputModeContext context, GeneralPath hole) {
      // Unlike the box test, the path test allows the context's hit test radius as tolerance.
      return hole.IsInside(new PointD((IPoint)location), context.HitTestRadius);
    }

    /// <summary>The key used to identify the data template for instances that are valid targets and have no focus.</summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingValidNonFocusedKey = new ComponentResourceKey(typeof(DefaultPortCandidateDescriptor), "CandidateDrawingValidNonFocusedKey");

    /// <summary>The key used to identify the default data template for instances that are valid targets and have the focus.</summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingValidFocusedKey = new ComponentResourceKey(typeof(DefaultPortCandidateDescriptor), "CandidateDrawingValidFocusedKey");

    /// <summary>The key used to identify the data template for instances that are not valid targets and have no focus.</summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingInvalidNonFocusedKey = new ComponentResourceKey(typeof(DefaultPortCandidateDescriptor), "CandidateDrawingInvalidNonFocusedKey");

    /// <summary>The key used to identify the data template for instances that are not valid targets and have the focus.</summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingInvalidFocusedKey = new ComponentResourceKey(typeof(DefaultPortCandidateDescriptor), "CandidateDrawingInvalidFocusedKey");

    private class CanvasControlDrawingVisual : CanvasControlVisual {
      private DataTemplate lastTemplate;
      private FrameworkElement frameworkElement;

      /// <summary>
      /// Updates the contents of this instance's visual based on the given data and template.
      /// </summary>
      /// <param name="context">The context to use for the update.</param><param name="descriptor">The descriptor for the candidate.</param><param name="template">The data template that describes the visual.</param><param name="x">The candidate's x-coordinate.</param><param name="y">The candidate's y-coordinate.</param><param name="tag">The tag of the port candidate.</param>
      public Visual UpdateVisual(IRenderContext context, DefaultPortCandidateDescriptor descriptor, DataTemplate template, double x, double y, object tag) {
        // With IgnoreZoomForSize the view transform is used so that the template keeps its pixel
        // size at any zoom.
        Transform transform = descriptor.IgnoreZoomForSize ? context.ViewTransform : context.Matrix;
        // The Transform property is assigned only when the instance differs, to avoid needless
        // visual invalidation.
        if (!ReferenceEquals(Transform, transform)) {
          Transform = transform;
        }
        PointD location;
        if (descriptor.IgnoreZoomForSize) {
          location = context.ToViewCoordinates(new PointD(x, y));
        }
        else {
          location = new PointD(x, y);
        }
        // With an unchanged template the element is reused and only its position and data context
        // are updated.
        if (ReferenceEquals(lastTemplate, template)) {
          if (frameworkElement != null) {
            CanvasControl.SetContentLocation(frameworkElement, location);
            frameworkElement.DataContext = tag;
          }
        }
        else {
          if (frameworkElement != null) {
            // The old element is removed before the new one is created, so at most one child
            // element exists at a time.
            Remove(frameworkElement);
          }
          lastTemplate = template;
          if (template != null) {
            frameworkElement = CanvasControl.UpdateTemplateContent(template, location);
          }
          else {
            // A null template leaves the visual empty, and later calls with the same null template
            // take the reuse branch without adding an element.
            frameworkElement = null;
          }
          if (frameworkElement != null) {
            frameworkElement.DataContext = tag;
            Add(frameworkElement);
          }
        }
        return this;
      }
    }
  }
}
