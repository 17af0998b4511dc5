using NUnit.Framework;
using zaldaNia.Support;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A compound unit replays its children as one step; a unit that a child records while it is replayed is a by-product
  /// of the replay and is dropped, on redo as on undo.
  /// </summary>
  public class CompoundUnitTests
  {
    [Test]
    public void AUnitRecordedWhileRedoingIsDropped()
    {
      var compound = new CompoundUnit("Move", "Move");
      compound.AddUnit(new RecordingUnit(compound));

      compound.Undo();
      compound.Redo();

      Assert.That(compound.Count, Is.EqualTo(1));
      Assert.That(compound.CanUndo(), Is.True);
    }

    private sealed class RecordingUnit : UndoUnitBase
    {
      private readonly CompoundUnit target;

      public RecordingUnit(CompoundUnit target) : base("Move")
      {
        this.target = target;
      }

      protected override void UndoCore()
      {
        target.AddUnit(new SideUnit());
      }

      protected override void RedoCore()
      {
        target.AddUnit(new SideUnit());
      }
    }

    private sealed class SideUnit : UndoUnitBase
    {
      public SideUnit() : base("Side")
      {
      }

      protected override void UndoCore()
      {
      }

      protected override void RedoCore()
      {
      }
    }
  }
}
