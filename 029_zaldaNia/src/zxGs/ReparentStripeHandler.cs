/*
 * Decides whether a table stripe may move under another stripe and performs the move.
 * IsValidParent checks nesting-depth limits against MaxRowLevel or MaxColumnLevel; Reparent
 * inserts the stripe and then lets AdjustSize widen it when it becomes a leaf.
 */
using System;
using System.Linq;

namespace zxGs {

  public class ReparentStripeHandler : IReparentStripeHandler {
    /// <summary>
    /// int.MaxValue means nesting depth is not limited.
    /// </summary>
    private int maxRowLevel = int.MaxValue;
    private int maxColumnLevel = int.MaxValue;

    public virtual bool IsReparentGesture(IInputModeContext context, IStripe stripe) {
      return true;
    }

    public virtual bool IsValidParent(IInputModeContext context, IStripe stripe, IStripe newParent, int index, StripeReparentPolicy policy) {
      // A stripe cannot move under one of its own descendants.
      if (stripe.IsAncestorOf(newParent)) {
        return false;
      }

      // The current level stays 0 when the stripe moves to another table, so any move across
      // tables goes on to the depth check.
      int currentLevel = 0;
      ITable table = stripe.Table;
      ITable newTable = newParent.Table;
      if (table != null && newTable == table) {
        currentLevel = GetLevel(stripe, stripe.GetRoot());
      }

      int newLevel = newTable == null ? 1 : GetLevel(newParent, newParent.GetRoot());
      // The deepest level of the stripe's subtree, counted from the stripe itself.
      int subtreeDepth = stripe.GetDescendants().Aggregate(0, (depth, descendant) => Math.Max(depth, GetLevel(descendant, stripe)));
      if (policy == StripeReparentPolicy.ReparentToLeaf) {
        newLevel++;
      }

      // Moves that do not make the stripe deeper are always allowed; Swap never allows a deeper
      // move.
      if (currentLevel >= newLevel) {
        return true;
      }
      if (policy == StripeReparentPolicy.Swap) {
        return false;
      }

      int maxLevel = stripe is IRow ? MaxRowLevel : MaxColumnLevel;
      // Example: MaxRowLevel 3, parent at level 2 with ReparentToLeaf gives newLevel 3; a row with
      // one level of children adds 1, so 4 is rejected.
      return subtreeDepth + newLevel <= maxLevel;
    }

    /// <summary>
    /// Counts the steps from the stripe up to the given ancestor, starting at 1; a null ancestor
    /// gives 1 and the stripe itself gives 0. The ancestor must be on the parent chain, otherwise
    /// the walk reaches a null parent.
    /// </summary>
    private static int GetLevel(IStripe stripe, IStripe ancestor) {
      if (stripe == ancestor) {
        return 0;
      }
      int level = 1;
      if (ancestor != null) {
        IStripe parent = stripe.GetParentStripe();
        while (parent != ancestor) {
          level++;
          parent = parent.GetParentStripe();
        }
      }
      return level;
    }

    public virtual void Reparent(IInputModeContext context, IStripe stripe, IStripe newParent, int index, StripeReparentPolicy policy) {
      // Both sizes are read before InsertChild, so AdjustSize gets the values from before the
      // move; a root parent counts as size 0.
      double parentSize = newParent.IsRoot() ? 0d : newParent.GetSize();
      double originalSize = stripe.GetSize();
      newParent.InsertChild(stripe, index);
      AdjustSize(context, stripe, newParent, policy, index, originalSize, parentSize);
    }

    protected virtual void AdjustSize([NotNull] IInputModeContext context, [NotNull] IStripe stripe, [NotNull] IStripe newParent,
      StripeReparentPolicy policy, int index, double originalSize, double parentSize) {
      bool isRoot = newParent.IsRoot();
      // Only a ReparentToLeaf move under a non-root parent is resized; for example, parent size
      // 200 with insets 20 and an original size of 100 gives 180.
      if (policy != StripeReparentPolicy.ReparentToLeaf || isRoot) {
        return;
      }

      double insets = newParent is IRow ? newParent.Insets.VerticalInsets : newParent.Insets.HorizontalInsets;
      if (stripe.Table != null) {
        stripe.Table.SetSize(stripe, Math.Max(originalSize, parentSize - insets));
      }
    }

    public int MaxRowLevel {
      get { return maxRowLevel; }
      set { maxRowLevel = value; }
    }

    public int MaxColumnLevel {
      get { return maxColumnLevel; }
      set { maxColumnLevel = value; }
    }
  }
}
