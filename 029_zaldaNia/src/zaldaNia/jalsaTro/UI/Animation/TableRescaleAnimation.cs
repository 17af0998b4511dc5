using zaldaNia.Canvas.Animation;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Animation
{
  /// <summary>
  /// Animates a table layout.
  /// </summary>
  public class TableRescaleAnimation : CompositeAnimation
  {
    private readonly ITable table;
    private readonly double[] endColumnSize;
    private readonly double[] endRowSize;

    /// <summary>
    /// Initializes a new <see cref="TableRescaleAnimation"/>.
    /// </summary>
    /// <param name="table">The table to animate.</param>
    /// <param name="columnLayout">The new column sizes.</param>
    /// <param name="rowLayout">The new row sizes.</param>
    public TableRescaleAnimation(ITable table, double[] columnLayout, double[] rowLayout)
    {
      this.table = table;
      endColumnSize = columnLayout;
      endRowSize = rowLayout;
    }

    /// <seealso cref="CompositeAnimation.Initialize"/>
    public override void Initialize()
    {
      // Sizes are matched to leaf stripes by position. The arrays must hold at least as many
      // entries as there are leaf columns and leaf rows, or indexing throws.
      int idx = 0;

      foreach (var column in StripeExtensions.GetLeafColumns(table.RootColumn))
      {
        AddChild(CreateLeafAnimation(column, endColumnSize[idx]));
        idx++;
      }

      idx = 0;
      foreach (var row in StripeExtensions.GetLeafRows(table.RootRow))
      {
        AddChild(CreateLeafAnimation(row, endRowSize[idx]));
        idx++;
      }
    }

    #region Custom animation goes here...
    /// <summary>
    /// Creates a single animation that stretches the stripe's size to the desired value.
    /// </summary>
    /// <param name="leaf">The stripe to stretch.</param>
    /// <param name="targetSize">Its desired size.</param>
    /// <returns>An <see cref="IAnimation"/> object suited for the current animator.</returns>
    protected virtual IAnimation CreateLeafAnimation(IStripe leaf, double targetSize)
    {
      // The start size is read when the child is created during Initialize, not at construction.
      return new LeafSizeAnimation(table, leaf, StripeExtensions.GetRequiredSize(leaf), targetSize, PreferredDuration);
    }

    /// <summary>
    /// Stretches a stripe's size to a desired value.
    /// </summary>
    private sealed class LeafSizeAnimation : IAnimation
    {
      private readonly ITable table;
      private readonly IStripe leaf;
      private readonly double oldSize;
      private readonly double newSize;
      private readonly System.TimeSpan preferredDuration;

      public LeafSizeAnimation(ITable table, IStripe leaf, double oldSize, double newSize, System.TimeSpan preferredDuration)
      {
        this.table = table;
        this.leaf = leaf;
        this.oldSize = oldSize;
        this.newSize = newSize;
        this.preferredDuration = preferredDuration;
      }

      public void Initialize()
      {
        // do nothing
      }

      public void Update(double time)
      {
        if (time >= 1)
        {
          table.SetSize(leaf, newSize);
        } else
        {
          double eti = 1 - time;
          // Example: size 100 to 50 at time 0.2 gives 100*0.8 + 50*0.2 = 90.
          double size = Lerp(time, eti, oldSize, newSize);
          table.SetSize(leaf, size);
        }
      }

      private static double Lerp(double a, double ai, double x, double y)
      {
        return x == y ? x : x * ai + y * a;
      }

      public void Finish()
      {
        // do nothing
      }

      /// <summary>
      /// Every leaf gets the composite's PreferredDuration as read when Initialize runs.
      /// </summary>
      public System.TimeSpan PreferredDuration
      {
        get { return preferredDuration; }
      }
    }
    #endregion
  }
}
