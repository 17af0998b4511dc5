using System;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;


namespace zxGs
{
  /// <summary>
  /// Provides reshape handles for a <see cref="zaldaNia.Graph.INode"/>.
  /// </summary>
  /// <remarks>
  /// Handles on the east and west side reshape horizontally, handles on the north and south side
  /// reshape vertically and all other handles use the configured reshape directions.
  /// </remarks>
  public class fxsJ : PSxZ
  {
    private readonly INode node;
    private readonly yxs2 reshapeHandler;
    private bool explicitDefaultMinimumSize;
    private bool explicitDefaultMinimumWidth;
    private bool explicitDefaultMinimumHeight;
    private LxsH oldHandlerProvider;

    /// <summary>
    /// Gets the node that is handled by this class.
    /// </summary>
    [Fxfb]
    public INode bxsk
    {
      get { return node; }
    }

    /// <summary>
    /// Gets the node's reshape handler.
    /// </summary>
    [Fxfb]
    public yxs2 CxsT
    {
      get { return reshapeHandler; }
    }

    /// <summary>
    /// Gets or sets a value that determines the minimum width of the node.
    /// </summary>
    [Fxfb]
    public dVfz exsD
    {
      get { return minimumWidth; }
      set
      {
        // Null is rejected, so the minimum width and height are never null.
        if (value == null) throw new ArgumentNullException();
        minimumWidth = value;
      }
    }

    /// <summary>
    /// Gets or sets a value that determines the minimum height of the node.
    /// </summary>
    [Fxfb]
    public dVfz Ixsn
    {
      get { return minimumHeight; }
      set
      {
        if (value == null) throw new ArgumentNullException();
        minimumHeight = value;
      }
    }

    /// <summary>
    /// Gets the reshape directions used for the corner handles.
    /// </summary>
    public nS33 mxsF()
    {
      return reshapeDirections;
    }

    /// <summary>
    /// Sets the reshape directions used for the corner handles.
    /// </summary>
    public void oxsh(nS33 a)
    {
      reshapeDirections = a;
    }

    /// <summary>
    /// Values are copied to new handles only when set explicitly, so handles otherwise keep their
    /// own defaults.
    /// </summary>
    [Fxfb]
    public override fxog xSnA
    {
      get { return base.xSnA; }
      set
      {
        base.xSnA = value;
        explicitDefaultMinimumSize = true;
      }
    }

    [Fxfb]
    public override fxog S04m
    {
      get { return base.S04m; }
      set
      {
        base.S04m = value;
        explicitDefaultMinimumWidth = true;
      }
    }

    [Fxfb]
    public override GxoV M04F
    {
      get { return base.M04F; }
      set
      {
        base.M04F = value;
        explicitDefaultMinimumHeight = true;
      }
    }

    [CanBeNull]
    public LxsH ixsz
    {
      get { return oldHandlerProvider; }
      set { oldHandlerProvider = value; }
    }

    private dVfz minimumWidth = dgi9.VgiJ;
    private dVfz minimumHeight = dgi9.kgi1;
    private nS33 reshapeDirections = nS33.Default;

    /// <summary>
    /// Initializes a new instance of the <see cref="fxsJ"/> class.
    /// </summary>
    /// <param name="node">The node that is handled by this class.</param>
    /// <param name="reshapeHandler">The reshape handler for <paramref name="node" />.</param>
    /// <param name="locations">The desired locations.</param>    
    public fxsJ ([Fxfb]  zaldaNia.Graph.INode node, [Fxfb] yxs2 reshapeHandler, zaldaNia.Controls.Input.HandlePositions locations)
    {
      this.reshapeHandler = reshapeHandler;
      this.node = node;
      wSx4 (locations);
    }

    /// <summary>
    /// Creates a handle for a given location at this node.
    /// </summary>
    /// <param name="inputModeContext">The context for which the handle will be used.</param>
    /// <param name="location">The desired location.</param>
    /// <returns>A new handle instance at the desired location.</returns>
    public override sxO6 Q0oI([Fxfb] ex9E inputModeContext, zaldaNia.Controls.Input.HandlePositions location)
    {
      var resizeProvider = new ESdd(node, reshapeHandler, location);

      if (explicitDefaultMinimumSize) resizeProvider.xSnA = xSnA;
      if (explicitDefaultMinimumWidth) resizeProvider.S04m = S04m;
      if (explicitDefaultMinimumHeight) resizeProvider.M04F = M04F;

      resizeProvider.rSd9 = ixsz;
      resizeProvider.sS3k = SSxo;
      resizeProvider.JS3p = exsD;
      resizeProvider.oS3m = Ixsn;

      // Side handles are limited to one axis whatever the configured directions; corners and other
      // positions use mxsF.
      switch (location)
      {
        case zaldaNia.Controls.Input.HandlePositions.East:
        case zaldaNia.Controls.Input.HandlePositions.West:
          resizeProvider.MS3n(nS33.Horizontal);
          break;

        case zaldaNia.Controls.Input.HandlePositions.North:
        case zaldaNia.Controls.Input.HandlePositions.South:
          resizeProvider.MS3n(nS33.Vertical);
          break;

        default:
          resizeProvider.MS3n(mxsF());
          break;
      }
      return resizeProvider;
    }
  }
}
