/*
 * Counts the calls that UndoHelper makes on an action, to check undo and redo. The last steps show
 * that pushing a new action after an undo clears redo without undoing the first action again, so
 * its undo count stays at 2.
 */
using JetBrains.Application.Threading;
using JetBrains.Diagramming.DefaultImpl;
using NUnit.Framework;

namespace JetBrains.Diagramming.Tests
{
  [TestFixture]
  public class UndoHelperTests
  {
    private class CountingAction : IGraphAction
    {
      public int Done, Undone;
      public void Do() => Done++;
      public void Undo() => Undone++;
    }

    [Test]
    public void UndoesAndRedoesActionsAndNewActionClearsRedo()
    {
      var helper = new UndoHelper(Lifetime.Eternal, new ShellLocks());
      var first = new CountingAction();

      helper.DoActionAndPush(first);
      Assert.That(first.Done, Is.EqualTo(1));
      Assert.That(helper.CanUndo, Is.True);

      helper.Undo();
      Assert.That(first.Undone, Is.EqualTo(1));
      Assert.That(helper.CanUndo, Is.False);
      Assert.That(helper.CanRedo, Is.True);

      helper.Redo();
      Assert.That(first.Done, Is.EqualTo(2));

      helper.Undo();
      helper.DoActionAndPush(new CountingAction());
      Assert.That(helper.CanRedo, Is.False);
      Assert.That(first.Undone, Is.EqualTo(2));
    }
  }
}
