/*
 * Draws an indicator (selection, focus or highlight) as an oriented rectangle around an item,
 * using a DataTemplate. Bounds for an item come from fixed bounds given to the constructor, or
 * else from the overridable I04C. If neither yields bounds, AddCanvasObject installs nothing. The
 * template is picked lazily: an explicitly set Template wins; otherwise the first AddCanvasObject
 * call with a resource key looks that key up through the context and falls back to a shared static
 * template. The nested InstalledVisibilityTestable keeps one mutable m3lT. Each of its Get* calls
 * refills that m3lT for the queried item, so the later visual, hit, bounds and visibility calls
 * all work on the most recently queried item.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zxGs;

namespace zaldaNia.Controls
{
  /// <summary>
  /// Serves several indicator roles through one instance; the behaviour differs only by the bounds
  /// source and the template.
  /// </summary>
  [Obfuscation(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
  public class OrientedRectangleIndicatorInstaller : QxAM, WVBZ, YxAj, IxAe
  {
    /// <summary>
    /// When non-null, these bounds are used for every item, and I04C is never consulted.
    /// </summary>
    private readonly qxot fixedBounds;
    /// <summary>
    /// The template that is actually handed to each newly installed visual.
    /// </summary>
    private DataTemplate defaultTemplate;
    /// <summary>
    /// Makes the resource-key lookup in AddCanvasObject run at most once per installer.
    /// </summary>
    private bool isDefaultTemplateCreated;
    private DataTemplate _template;
    /// <summary>
    /// Once set, the resource-key lookup is skipped for good.
    /// </summary>
    private bool templateExplicitlySet;

    [Fxfb]
    [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
    public static readonly ResourceKey SelectionTemplateKey = new ComponentResourceKey(typeof(OrientedRectangleIndicatorInstaller), "SelectionTemplateKey");
    [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
    [Fxfb]
    public static readonly ResourceKey FocusTemplateKey = new ComponentResourceKey(typeof(OrientedRectangleIndicatorInstaller), "FocusTemplateKey");
    [Fxfb]
    [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
    public static readonly ResourceKey HighlightTemplateKey = new ComponentResourceKey(typeof(OrientedRectangleIndicatorInstaller), "HighlightTemplateKey");

    /// <summary>
    /// When null, no lookup happens and the shared static template stays in use.
    /// </summary>
    private readonly ResourceKey templateResourceKey;

    /// <summary>
    /// Shared by all instances. It is filled by the first construction whose dictionary lookup
    /// yields a DataTemplate; if the lookup yields none, it stays null and the next construction
    /// tries again.
    /// </summary>
    private static DataTemplate ourDefaultTemplate;

    public OrientedRectangleIndicatorInstaller()
    {
      if (ourDefaultTemplate == null)
      {
        ourDefaultTemplate = Y35W.a()["OrientedRectangleSelectionIndicatorInstaller.Template"] as DataTemplate;
      }
      this.defaultTemplate = ourDefaultTemplate;
    }

    /// <summary>
    /// Chains to the parameterless constructor so the shared default template is loaded before the
    /// bounds and key are stored.
    /// </summary>
    public OrientedRectangleIndicatorInstaller([CanBeNull] qxot fixedBounds, [CanBeNull] ResourceKey templateKey = null)
      : this()
    {
      this.fixedBounds = fixedBounds;
      this.templateResourceKey = templateKey;
    }

    public DV0m AddCanvasObject(rxOl context, uVeZ installer, object item)
    {
      // The lookup waits until a context is available. A missing key, or a resource that is not a
      // DataTemplate, leaves the shared default in place.
      if(!templateExplicitlySet && !isDefaultTemplateCreated && templateResourceKey != null)
      {
        defaultTemplate = context.Q0Zo.zxIV(templateResourceKey) as DataTemplate ?? ourDefaultTemplate;
        isDefaultTemplateCreated = true;
      }

      // Only the GetBounds method is passed on, not the bounds themselves, so bounds are
      // recomputed on every later query of the installed object.
      if(GetBounds(item) != null)
      {
        return installer.AddChild(item, new InstalledVisibilityTestable(defaultTemplate, GetBounds));
      }
      return null;
    }

    /// <summary>
    /// Fixed bounds take precedence over the per-item bounds from I04C.
    /// </summary>
    private qxot GetBounds(object item)
    {
      return fixedBounds ?? I04C(item);
    }

    [CanBeNull]
    [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
    public DataTemplate Template
    {
      get { return _template; }
      // Also replaces defaultTemplate and blocks the key lookup. Visuals installed earlier keep
      // the template they were created with.
      set { defaultTemplate = _template = value; templateExplicitlySet = true; }

    }

    [CanBeNull]
    protected virtual qxot I04C([CanBeNull] object item)
    {
      return null;
    }

    internal class InstalledVisibilityTestable : TV0D, mx2Q, Lx1I, v3CP, ix1k
    {
      private readonly DataTemplate template;
      private readonly m3lT queriedInstance;
      private readonly Func<object, qxot> boundsCreator;

      public InstalledVisibilityTestable(DataTemplate template, Func<object, qxot> boundsCreator)
      {
        this.queriedInstance = new m3lT();
        this.template = template;
        this.boundsCreator = boundsCreator;
      }

      /// <summary>
      /// Like the other three Get* methods, this refills the shared queriedInstance with the item's
      /// bounds and returns this same object for the role.
      /// </summary>
      public mx2Q GetVisualCreator(object forItem)
      {
        queriedInstance.M3lD(boundsCreator(forItem));
        return this;
      }

      public bool E06I(rxOl context, DV0m cachedVisual)
      {
        return true;
      }

      public Lx1I GetBoundsProvider(object forItem)
      {
        queriedInstance.M3lD(boundsCreator(forItem));
        return this;
      }

      public v3CP GetVisibilityTestable(object forItem)
      {
        queriedInstance.M3lD(boundsCreator(forItem));
        return this;
      }

      public ix1k GetHitTestable(object forItem)
      {
        queriedInstance.M3lD(boundsCreator(forItem));
        return this;
      }

      /// <summary>
      /// Places the template's element at the origin inside a new lxAF container, then sizes and
      /// positions it through UpdateVisual. Returns null when the template produces no element.
      /// </summary>
      public Visual CreateVisual(BxAn context)
      {
        lxAF visual = new lxAF();
        var installed = CanvasControl.txUV(template, new PointD(0,0));
        if (installed != null)
        {
          visual.pxT3.Add(installed);
          return UpdateVisual(context, visual);
        }
        return null;
      }


      private static void ApplyValuesToVisual(FrameworkElement pVisual, qxot bounds, bool isFlipped)
      {
        // An UpY of -1 is treated as axis-aligned with the anchor at the bottom left. For example,
        // anchor (10, 50) with width 30 and height 20 is placed at Rect(10, 30, 30, 20). Any
        // render transform other than an identity MatrixTransform is then removed.
        if (bounds.UpY == -1)
        {
          dxTS.NxTe(pVisual, new Rect(bounds.AnchorX, bounds.AnchorY - bounds.Height, bounds.Width, bounds.Height));
          MatrixTransform currentTransform = pVisual.RenderTransform as MatrixTransform;
          if (currentTransform == null || !currentTransform.Matrix.IsIdentity)
          {
            pVisual.RenderTransform = null;
          }
          return;
        }

        Matrix matrix = (Matrix) CreateTransformMatrix(bounds, isFlipped);

        MatrixTransform matrixTransform = pVisual.RenderTransform as MatrixTransform;
        
        if (matrixTransform == null)
        {
          matrixTransform = new MatrixTransform() { Matrix = matrix };
          pVisual.RenderTransform = matrixTransform;
          return;
        }

        Matrix currentMatrix = matrixTransform.Matrix;
        // Exact equality, or all six components within 0.001, leaves the existing transform
        // untouched, so tiny numeric drift does not reassign it.
        if (currentMatrix.Equals(matrix))
        {
          return;
        }
        if (!IsSignificantlyDifferent(currentMatrix.OffsetX, matrix.OffsetX)
            && !IsSignificantlyDifferent(currentMatrix.OffsetY, matrix.OffsetY)
            && !IsSignificantlyDifferent(currentMatrix.M11, matrix.M11)
            && !IsSignificantlyDifferent(currentMatrix.M22, matrix.M22)
            && !IsSignificantlyDifferent(currentMatrix.M21, matrix.M21)
            && !IsSignificantlyDifferent(currentMatrix.M12, matrix.M12))
        {
          return;
        }

        // A frozen RenderTransform cannot be changed, so a copy of it is used.
        if (matrixTransform.IsFrozen)
        {
          matrixTransform = matrixTransform.Clone();
        }
        matrixTransform.Matrix = matrix;
        pVisual.RenderTransform = matrixTransform;
      }

      /// <summary>
      /// The local upX is read from bounds.UpY and upY from bounds.UpX. For example, with UpX 0,
      /// UpY 1, width 30, height 20 and anchor (10, 50), the non-flipped branch gives (-1, 0, 0,
      /// -1, 10, 70).
      /// </summary>
      private static HxlH CreateTransformMatrix(qxot bounds, bool isFlipped)
      {
        double width = bounds.Width;
        double height = bounds.Height;
        double anchorX = bounds.AnchorX;
        double anchorY = bounds.AnchorY;
        double upX = bounds.UpY;
        double upY = bounds.UpX;

        if (bounds.UpY == -1)
        {
          return new HxlH(1, 0, 0, 1, anchorX, anchorY - height);
        }
        if (isFlipped && bounds.UpY > 0)
          return new HxlH(upX, upY, -upY, upX, anchorX - upX * width, anchorY + upY * width);
        else
          return new HxlH(-upX, -upY, upY, -upX, anchorX + upY * height, anchorY + upX * height);
      }

      /// <summary>
      /// Counts as different only when the gap exceeds 0.001. For example, 1.0 and 1.0005 are
      /// treated as the same.
      /// </summary>
      private static bool IsSignificantlyDifferent(double a, double b)
      {
        return (a != b) && Math.Abs(a - b) > 0.001;
      }

      public Visual UpdateVisual(BxAn context, Visual oldVisual)
      {
        // The old visual is reused only if it is an lxAF whose single child is a FrameworkElement;
        // otherwise a new visual is built.
        var containerVisual = oldVisual as lxAF;
        if (containerVisual != null && containerVisual.pxT3.Count == 1)
        {
          var fe = containerVisual.pxT3[0] as FrameworkElement;
          if(fe != null)
          {
            containerVisual.Transform = context.p05I;

            // The anchor, the far end along up and the far corner along right (right = (-up.Y,
            // up.X)) are mapped through L051. The mapped points then give the direction, anchor,
            // width and height of virtualBounds.
            PointD anchor = new PointD(queriedInstance.I3lt);

            PointD up = G3OP.v3OE(queriedInstance);
            PointD right = new PointD(-up.Y, up.X);

            PointD end = anchor + queriedInstance.Height * up;
            PointD other = anchor + queriedInstance.Width * right;
            anchor = context.L051(anchor);
            end = context.L051(end);
            other = context.L051(other);

            m3lT virtualBounds = new m3lT();
            G3OP.K3Ox(virtualBounds, (end - anchor).Normalized);
            G3OP.d3OV(virtualBounds, anchor);

            virtualBounds.Width = anchor.sxyG(other);
            virtualBounds.Height = anchor.sxyG(end);

            // The element is sized and arranged at the origin; the render transform applied next
            // moves and rotates it into place.
            fe.Width = virtualBounds.Width;
            fe.Height = virtualBounds.Height;
            dxTS.NxTe(fe, new Rect(0, 0, virtualBounds.Width, virtualBounds.Height));

            ApplyValuesToVisual(fe, virtualBounds, false);

            if (!containerVisual.IsMeasureValid)
            {
              containerVisual.Arrange(new Rect(0, 0, virtualBounds.Width, virtualBounds.Height));
            }
            return containerVisual;
          }
        }
        return CreateVisual(context);
      }

      public bool IsHit(ex9E context, PointD p)
      {
        // The tolerance is R0Zr plus 1 / B0Zl. For example, R0Zr 3 and B0Zl 2 give 3.5.
        return G3OP.S3Oc(queriedInstance, p, context.R0Zr + 1 / context.B0Zl);
      }

      public RectD GetBounds(rxOl context)
      {
        return G3OP.N3Ob(queriedInstance);
      }

      public bool IsVisible(rxOl context, RectD rectangle)
      {
        return rectangle.Qxr2(queriedInstance, 1 / context.B0Zl);
      }
    }
  }
}
