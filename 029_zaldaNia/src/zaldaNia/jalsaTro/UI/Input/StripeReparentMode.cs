namespace zaldaNia.jalsaTro.UI.Input
{
  using System;
  using System.Linq;
  using Canvas.Input;
  using Model;
  using Support.Annotations;

  /// <summary>
  /// Decides whether a dragged row or column may move under a new parent, keeping nesting within
  /// MaxRowLevel or MaxColumnLevel, and resizes it after the move.
  /// </summary>
  public class StripeReparentMode : IStripeReparentHandler
  {
    private int maxRowLevel = int.MaxValue;

    /// <summary>
    /// Gets or sets the max level of how deep a row can be nested.
    /// This means the number of rows that are (in)direct parents or the row itself.
    /// </summary>
    public int MaxRowLevel
    {
      get { return maxRowLevel; }
      set { maxRowLevel = value; }
    }

    private int maxColumnLevel = int.MaxValue;

    /// <summary>
    /// Gets or sets the max level of how deep a column can be nested.
    /// This means the number of columns that are (in)direct parents or the column itself.
    /// </summary>
    public int MaxColumnLevel
    {
      get { return maxColumnLevel; }
      set { maxColumnLevel = value; }
    }

    public virtual bool CanReparent(IInputModeContext context, IStripe stripe)
    {
      return true;
    }

    public virtual bool IsValidParent(IInputModeContext context, IStripe stripe, IStripe newParent, int index, ReparentGesture gesture)
    {
      // A stripe cannot become a child of itself or of one of its own descendants.
      if (StripeExtensions.IsDescendantOrSelf(stripe, newParent))
      {
        return false;
      }
      int currentLevel = 0;
      var oldTable = stripe.Table;
      var newTable = newParent.Table;
      if (oldTable != null && newTable == oldTable)
      {
        // Only a move within the same table starts from the current depth; moves from another
        // table or no table keep zero, so they never pass the early shortcut below.
        currentLevel = StripeDepth(stripe, StripeExtensions.GetRoot(stripe));
      }
      int newLevel;
      if (newTable == null)
      {
        // A new parent with no table counts as depth one.
        newLevel = 1;
      }
      else
      {
        newLevel = StripeDepth(newParent, StripeExtensions.GetRoot(newParent));
      }

      var subgraph = StripeExtensions.GetLeaves(stripe);
      // Height of the moved subtree measured from the moved stripe; a leaf directly below it has
      // depth one, and the stripe alone gives one.
      var deepestSubgraphLevel = subgraph.Aggregate(0, (count, child) => Math.Max(count, StripeDepth(child, stripe)));

      if (gesture == ReparentGesture.AddChild)
      {
        // A default gesture inserts the stripe as a child, one level below the parent.
        newLevel++;
      }
      // A move that does not go deeper than the current position is always accepted, even past the
      // limit.
      if (currentLevel >= newLevel)
      {
        return true;
      }
      if (gesture == ReparentGesture.Invalid)
      {
        return false;
      }
      var maxDepth = stripe is TableRow ? MaxRowLevel : MaxColumnLevel;
      // Example: a limit of 3, a new level of 2 and a subtree height of 2 gives 4, so the move is
      // refused.
      if (deepestSubgraphLevel + newLevel > maxDepth)
      {
        // new depth of the relocated structure is to big, cancel operation
        return false;
      }
      return true;
    }

    /// <summary>
    /// Counts the steps from the stripe up to the root, starting at one; a null root gives one. The
    /// stripe must lie below the given root, or the walk never reaches it.
    /// </summary>
    private static int StripeDepth(IStripe stripe, IStripe rootStripe)
    {
      var count = 1;
      if (rootStripe != null)
      {
        var parent = StripeExtensions.GetParent(stripe);
        while (parent != rootStripe)
        {
          count += 1;
          parent = StripeExtensions.GetParent(parent);
        }
      }
      return count;
    }

    public virtual void Reparent(IInputModeContext context, IStripe movedStripe, IStripe newParent, int index, ReparentGesture gesture)
    {
      var newParentIsRootStripe = StripeExtensions.IsRootStripe(newParent);
      double parentSize = 0;
      // A root parent gives no size, so the later resize does nothing for it.
      if (newParentIsRootStripe)
      {
        parentSize = 0;
      } else
      {
        parentSize = StripeExtensions.GetRequiredSize(newParent);
      }

      // Both sizes are read before reparenting, because the move can change them.
      var size = StripeExtensions.GetRequiredSize(movedStripe);

      // sets the new parent for the stripe at the index
      StripeExtensions.SetParentAt(newParent, movedStripe, index);

      AdjustStripeSizes(context, movedStripe, newParent, gesture, index, size, parentSize);
    }

    /// <summary>
    /// Adjusts the size of the moved stripe after its parent has been updated.
    /// </summary>
    protected virtual void AdjustStripeSizes([NotNull] IInputModeContext context,
      [NotNull] IStripe movedStripe, [NotNull] IStripe newParent, ReparentGesture gesture,
      int index, double originalStripeSize, double originalParentSize)
    {
      var newParentIsRootStripe = StripeExtensions.IsRootStripe(newParent);
      if (gesture == ReparentGesture.AddChild)
      {
        if (!newParentIsRootStripe)
        {
          double insets;
          if (newParent is TableRow)
          {
            insets = newParent.Insets.VerticalInsets;
          }
          else
          {
            insets = newParent.Insets.HorizontalInsets;
          }

          // A child filling its parent takes at least the parent's old size minus its insets; for
          // a row parent these are the vertical insets. Example: size 40, parent 100 with insets
          // 10 gives 90.
          movedStripe.Table.SetSize(movedStripe, Math.Max(originalStripeSize, originalParentSize - insets));
        }
      }
    }
  }
}
