using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The reparent policy that the stripe selection mode hands to a dragged stripe's handle (the handle itself draws
  /// its drag on the canvas, so it runs only in a graph control): a row dropped on another becomes its child and
  /// fills it, and a drop that would nest rows deeper than the policy's limit is refused, while one beside stays valid.
  /// </summary>
  public class StripeMoveTests
  {
    [Test]
    public void ARowDroppedOnAnotherBecomesItsChildUnlessThatNestsTooDeep()
    {
      var table = new DefaultTable();
      IRow target = table.AddRow(60d);
      IRow moved = table.AddRow(40d);
      table.AddColumn(100d);
      double height = table.Layout.Height;
      var policy = new StripeReparentMode { MaxRowLevel = 1 };
      IInputModeContext context = InputModeContext2.Empty;

      Assert.That(policy.IsValidParent(context, moved, target, 0, ReparentGesture.AddChild), Is.False, "a child would be at level 2");
      Assert.That(policy.IsValidParent(context, moved, target, 0, ReparentGesture.InsertBefore), Is.True, "beside it stays at level 1");
      policy.MaxRowLevel = 2;
      Assert.That(policy.IsValidParent(context, moved, target, 0, ReparentGesture.AddChild), Is.True);
      Assert.That(policy.IsValidParent(context, target, target, 0, ReparentGesture.AddChild), Is.False, "no stripe is its own parent");

      policy.Reparent(context, moved, target, 0, ReparentGesture.AddChild);

      Assert.That(table.RootRow.Rows, Is.EqualTo(new[] { target }));
      Assert.That(target.Rows, Is.EqualTo(new[] { moved }));
      Assert.That(moved.Size, Is.EqualTo(60 - target.Insets.VerticalInsets), "the child fills its parent");
      Assert.That(table.Layout.Height, Is.EqualTo(height - 40), "the moved row's height left the table");
    }
  }
}
