using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

using yInteger = System.UInt32;
using Point = zaldaNia.Canvas.Geometry.Point;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Default implementation of the <see cref="ICanvasObjectDescriptor"/> interface.
  /// This implementation uses <em>DataTemplates</em> to display the <see cref="IPortCandidate"/>s.
  /// The <em>Resources</em> of the <see cref="CanvasControl"/> will be searched for content that defines
  /// corresponding <see cref="DataTemplate"/>s. Four keys identify the templates for
  /// valid and invalid candidates, each focused and non-focused.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers=false)]
  public class DefaultPortCandidateDescriptor : ICanvasObjectDescriptor, IVisualCreator, IBoundsProvider, IHitTestable, IVisibilityTest, IBoxHitTester
  {
    /// <summary>
    /// Static <see cref="ComponentResourceKey"/> to identify a valid non-focused candidate drawing.
    /// This candidate will be displayed if
    /// 1. <see cref="IPortCandidate.Validity">Validity</see> is <see cref="CandidateValidity.Valid"/> and
    /// 2. the candidate is not the <see cref="CurrentPortCandidate"/>
    /// </summary>
    /// <returns>The value of the <see cref="ComponentResourceKey"/> </returns>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingValidNonFocusedKey = new ComponentResourceKey(
        typeof(DefaultPortCandidateDescriptor),
        "CandidateDrawingValidNonFocusedKey");

    /// <summary>
    /// Static <see cref="ComponentResourceKey"/> to identify a valid focused candidate drawing.
    /// This candidate will be displayed if
    /// 1. <see cref="IPortCandidate.Validity">Validity</see> is <see cref="CandidateValidity.Valid"/> and
    /// 2. the candidate is the <see cref="CurrentPortCandidate"/>
    /// </summary>
    /// <returns>The value of the <see cref="ComponentResourceKey"/> </returns>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingValidFocusedKey = new ComponentResourceKey(
        typeof(DefaultPortCandidateDescriptor),
        "CandidateDrawingValidFocusedKey");

    /// <summary>
    /// Static <see cref="ComponentResourceKey"/> to identify an invalid non-focused candidate drawing.
    /// This candidate will be displayed if
    /// 1. <see cref="IPortCandidate.Validity">Validity</see> is <strong>not</strong>
    /// <see cref="CandidateValidity.Valid"/> and
    /// 2. the candidate is not the <see cref="CurrentPortCandidate"/>
    /// </summary>
    /// <returns>The value of the <see cref="ComponentResourceKey"/> </returns>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingInvalidNonFocusedKey = new ComponentResourceKey(
        typeof(DefaultPortCandidateDescriptor),
        "CandidateDrawingInvalidNonFocusedKey");

    /// <summary>
    /// Static <see cref="ComponentResourceKey"/> to identify an invalid focused candidate drawing.
    /// This candidate will be displayed if
    /// 1. <see cref="IPortCandidate.Validity">Validity</see> is <strong>not</strong>
    /// <see cref="CandidateValidity.Valid"/> and
    /// 2. the candidate is the <see cref="CurrentPortCandidate"/>
    /// </summary>
    /// <returns>The value of the <see cref="ComponentResourceKey"/> </returns>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateDrawingInvalidFocusedKey = new ComponentResourceKey(
        typeof(DefaultPortCandidateDescriptor),
        "CandidateDrawingInvalidFocusedKey");


    /// <summary>
    /// Shared, mutable location of whichever candidate was last prepared by CreateCanvasObject; the
    /// bounds, hit, visibility and box tests all read it.
    /// </summary>
    private readonly Point location = new Point(0, 0);
    /// <summary>
    /// Drawing size in view units for candidates that are not the current one; the bounds and hit
    /// tests never use less than 30.
    /// </summary>
    private int size = 3;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public int CandidateSize
    {
      get { return size; }
      set { size = value; }
    }

    //size of the area of the current candidate, scaled according to zoom.
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public int CurrentCandidateSize
    {
      get { return currentCandidateSize; }
      set { currentCandidateSize = value; }
    }

    /// <summary>
    /// Compared by reference with each prepared candidate to decide whether the focused templates
    /// and CurrentCandidateSize apply.
    /// </summary>
    internal IPortCandidate portCandidate;
    private int currentCandidateSize = 4;
    /// <summary>
    /// Either size or currentCandidateSize, chosen per candidate in CreateCanvasObject and read by
    /// the bounds and hit tests.
    /// </summary>
    private int effectiveSize = 3;
    private bool triggerValidityBeforeTest;
    private bool isCurrent;
    private object item;

    [Obfuscation(StripAfterObfuscation=false,Exclude=true)]
    public IPortCandidate CurrentPortCandidate
    {
      get { return portCandidate; }
      set { portCandidate = value; }
    }

    /// <summary>
    /// Loads the candidate's state into this single shared instance and returns the instance
    /// itself. A later call overwrites the state, so whatever it returned earlier then describes
    /// the newer candidate.
    /// </summary>
    [CanBeNull]
    private T CreateCanvasObject<T>(object forUserObject) where T:class
    {
      // The cast throws InvalidCastException for anything that is not an IPortCandidate.
      IPortCandidate candidate = (IPortCandidate)forUserObject;
      IPort instance = candidate.GetInstance();
      // The invalid templates are used for every validity other than Valid, including Dynamic.
      triggerValidityBeforeTest = candidate.Validity == CandidateValidity.Valid;
      item = candidate.CandidateTag;

      if (null != instance)
      {
        location.Set(instance.Location.ToWindowsPoint());
        isCurrent = candidate == portCandidate;
        // For example, with the defaults the current candidate gets 4 and the others get 3.
        effectiveSize = isCurrent ? currentCandidateSize : size;
        return this as T;
      }
      else if (candidate.Validity != CandidateValidity.Dynamic)
      {
        // Uses a temporary port to determine the candidate's location.
        location.Set(new Port(candidate.LocationModelParameter, candidate.Owner).Location.ToWindowsPoint());
        isCurrent = candidate == portCandidate;
        effectiveSize = isCurrent ? currentCandidateSize : size;
        return this as T;
      }
      else
      {
        // A Dynamic candidate without an instance has no location, so the public getters fall back
        // to an empty bounds, never-visible and never-hit object.
        return default(T);
      }
    }

    private DataTemplate[] contentTemplates = null;

    /// <summary>
    /// Overrides one of the four templates. An override takes precedence over resources only if it
    /// is set before the first paint, because LoadContentTemplates reads the array just once.
    /// </summary>
    public void SetTemplate(ResourceKey key, DataTemplate template)
    {
      if (contentTemplates == null)
      {
        // Length 5 marks the array as holding overrides that have not been merged yet.
        // LoadContentTemplates replaces it with a length-4 array, and after that SetTemplate
        // writes straight into the final array.
        contentTemplates = new DataTemplate[5];
      }
      if (key == CandidateDrawingValidFocusedKey)
      {
        contentTemplates[0] = template; 
      } else if (key == CandidateDrawingValidNonFocusedKey)
      {
        contentTemplates[1] = template;
      } else if (key == CandidateDrawingInvalidFocusedKey)
      {
        contentTemplates[2] = template;
      } else if (key == CandidateDrawingInvalidNonFocusedKey)
      {
        contentTemplates[3] = template;
      } else
      {
        // Keys are matched by reference, so only the four static keys are accepted.
        throw new ArgumentException("Unknown resource key "+key, "key");  
      }
    }
    
    /// <summary>
    /// Fills the four slots once. An override from SetTemplate wins, then a resource found on the
    /// canvas, then the built-in default.
    /// </summary>
    private void LoadContentTemplates(IPaintContext context)
    {
      if (contentTemplates == null || contentTemplates.Length == 5)
      {
        // Keeps the pending overrides so they can take precedence in each slot below.
        var fallbacks = contentTemplates;
        contentTemplates = new DataTemplate[4];
        DataTemplate dataTemplate = null;
        CanvasControl canvas = context.Canvas;
        if (canvas != null)
        {
          dataTemplate = canvas.TryGetResource(CandidateDrawingValidFocusedKey) as DataTemplate;
        }
        if (dataTemplate == null)
        {
          dataTemplate = GetDataTemplate(true, true);
        }

        // A null override falls through to the resource or the default through ??.
        contentTemplates[0] = (fallbacks != null ? fallbacks[0] : null) ?? dataTemplate;
        if (canvas != null)
        {
          dataTemplate = canvas.TryGetResource(CandidateDrawingValidNonFocusedKey) as DataTemplate;
        }
        if (dataTemplate == null)
        {
          dataTemplate = GetDataTemplate(true, false);
        }

        contentTemplates[1] = (fallbacks != null ? fallbacks[1] : null) ?? dataTemplate;
        if (canvas != null)
        {
          dataTemplate = canvas.TryGetResource(CandidateDrawingInvalidFocusedKey) as DataTemplate;
        }
        if (dataTemplate == null)
        {
          dataTemplate = GetDataTemplate(false, true);
        }

        contentTemplates[2] = (fallbacks != null ? fallbacks[2] : null) ?? dataTemplate;
        if (canvas != null)
        {
          dataTemplate = canvas.TryGetResource(CandidateDrawingInvalidNonFocusedKey) as DataTemplate;
        }
        if (dataTemplate == null)
        {
          dataTemplate = GetDataTemplate(false, false);
        }

        contentTemplates[3] = (fallbacks != null ? fallbacks[3] : null) ?? dataTemplate;
      }

    }

    /// <summary>
    /// The valid and focused arguments do not change the lookup: all four states resolve to the
    /// same built-in resource.
    /// </summary>
    private DataTemplate GetDataTemplate(bool valid, bool focused)
    {
      var resource = "DefaultPortCandidateDescriptor.CandidateDrawing";
      return Resources.GetDictionary()[resource] as DataTemplate;
    }
    
    Visual IVisualCreator.UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      LoadContentTemplates(ctx);
      var visual = oldVisual as CandidateVisual;
      if (visual != null)
      {
        // The slot order is 0 valid focused, 1 valid non-focused, 2 invalid focused, 3 invalid
        // non-focused, which matches SetTemplate.
        DataTemplate dataTemplate = triggerValidityBeforeTest ? (isCurrent ? contentTemplates[0] : contentTemplates[1]) : (isCurrent ? contentTemplates[2] : contentTemplates[3]);
        return visual.Update(ctx, dataTemplate, location.X, location.Y,item);
      } else {
        // A missing old visual, or one of a different type, makes a fresh CandidateVisual.
        return ((IVisualCreator)this).CreateVisual(ctx);
      }
    }

    public IVisualCreator GetVisualCreator(object forUserObject)
    {
      return CreateCanvasObject<IVisualCreator>(forUserObject);
    }

    public bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
    {
      return true;
    }

    public IBoundsProvider GetBoundsProvider(object forUserObject)
    {
      // Fallbacks keep callers from receiving null for a Dynamic candidate without an instance.
      return CreateCanvasObject<IBoundsProvider>(forUserObject) ?? RectBounds.Empty;
    }

    public IVisibilityTest GetVisibilityTest(object forUserObject)
    {
      return CreateCanvasObject<IVisibilityTest>(forUserObject) ?? VisibilityTests.Never;
    }

    public IHitTestable GetHitTestable(object forUserObject)
    {
      return CreateCanvasObject<IHitTestable>(forUserObject) ?? HitTests.Never;
    }

    RectD IBoundsProvider.GetBounds(ICanvasContext ctx)
    {
      // Adjusts for zoom so the area stays the same size on screen. For example, size 3 at zoom 2
      // gives max(30,3)/2 = 15 world units. The rectangle is a square of width d centred on the
      // location, like the visibility test.
      var d = Math.Max(30, effectiveSize)/ctx.Zoom;
      return RectD.FromCenter(location.ToPointD(), new SizeD(d, d));
    }
    
    bool IHitTestable.IsHit(PointD p, ICanvasContext ctx)
    {
      var dx = p.X - location.X;
      var dy = p.Y - location.Y;
      // The hit area is a square with half-width s/zoom around the location. At zoom 1 that means
      // any point within 30 units on both axes.
      var s = Math.Max(30, effectiveSize);
      return Math.Abs(dx) < (s/ctx.Zoom) && Math.Abs(dy) < (s/ctx.Zoom);
    }

    bool IVisibilityTest.IsVisible(RectD clip, ICanvasContext ctx)
    {
      var s = Math.Max(30, effectiveSize);
      // One extra view unit of margin. For example, at zoom 2 the value is (30+1)/2, which with
      // integer s is integer division and gives 15.
      double d = ((s + 1) / ctx.Zoom);
      return clip.Intersects(RectD.FromCenter(location.ToPointD(), new SizeD(d, d)));
    }

    /// <summary>
    /// Checks whether the candidate's location lies in the given box.</summary>
    /// <param name="box"></param><param name="ctx"></param>
    /// <returns></returns>
    bool IBoxHitTester.IsInBox(RectD box, ICanvasContext ctx)
    {
      // Only the centre point must lie in the box; the drawn extent is ignored.
      return box.Contains(new PointD((zaldaNia.Canvas.Geometry.IPoint)location));
    }
    
    Visual IVisualCreator.CreateVisual(IPaintContext ctx)
    {
      LoadContentTemplates(ctx);
      var vis = new CandidateVisual();
      var dataTemplate = triggerValidityBeforeTest ? (isCurrent ? contentTemplates[0] : contentTemplates[1]) : (isCurrent ? contentTemplates[2] : contentTemplates[3]);
      return vis.Update(ctx, dataTemplate, location.X, location.Y,item);
    }

    /// <summary>
    /// A layer that holds the element created from the current DataTemplate
    /// at the view location of the candidate.
    /// </summary>
    internal class CandidateVisual : CanvasLayer
    {
      private DataTemplate currentDataTemplate;
      private FrameworkElement uiElement;

      public Visual Update(IPaintContext ctx, DataTemplate dataTemplate, double vx, double vy, object dataObject)
      {
        // Assigns the transform only when the reference changes, which avoids needless
        // render-transform invalidation.
        if (Transform != ctx.ViewTransform)
        {
          Transform = ctx.ViewTransform;
        }

        PointD v = ctx.WorldToView(new PointD(vx, vy));

        // The element is rebuilt only when a different template instance arrives. Otherwise the
        // existing element is just moved and its data context refreshed.
        if (!ReferenceEquals(currentDataTemplate, dataTemplate))
        {
          if (uiElement != null)
          {
            Remove(uiElement);
          }
          currentDataTemplate = dataTemplate;
          if (currentDataTemplate != null)
          {
            // Positioned at the view coordinates computed above, not at world coordinates.
            uiElement = CanvasControl.CreateFromDataTemplate(dataTemplate, v);
          }
          else
          {
            uiElement = null;
          }

          if (uiElement != null)
          {
            uiElement.DataContext = dataObject;
            Add(uiElement);
          }
        }
        else if (uiElement != null)
        {
          CanvasControl.SetElementLocation(uiElement, v);
          uiElement.DataContext = dataObject;
        }

        return this;
      }
    }
  }
}
