using System;
using System.ComponentModel;
using System.Windows.Controls;
using zaldaNia.Canvas.Geometry.Structs;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Support
{
  /// <summary>
  /// A specialized <see cref="UndoUnitBase"/> implementation that uses generic state/change <see cref="object"/>(s).
  /// </summary>
  public class MementoUndoUnit : UndoUnitBase
  {
      /// <summary>
      /// Initializes a new instance of the <see cref="MementoUndoUnit"/> class.
      /// </summary>
      /// <param name="support">The support to use.</param>
      /// <param name="subject">The subject that changed</param>
      /// <param name="oldState">The old state or state change arguments.</param>
      /// <param name="undoName">The undo name.</param>
      /// <param name="redoName">The redo name.</param>
      public MementoUndoUnit(IStateAccessor support, object subject, object oldState, string undoName, string redoName) : base(
          undoName, redoName)
      {
          accessor = support;
          this.subject = subject;
          this.oldState = oldState;
          // This overload reads the new state from the accessor at construction, so it must be
          // created after the change has been applied to the subject.
          this.newState = support.GetState(subject);
      }

      public override void Dispose()
      {
          base.Dispose();
          // Drops the references to both states; UndoCore and RedoCore would pass null to
          // SetState after this.
          oldState = this.newState = null;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="MementoUndoUnit"/> class.
      /// </summary>
      /// <param name="support">The support to use.</param>
      /// <param name="subject">The subject that changed</param>
      /// <param name="oldState">The old state or state change arguments.</param>
      /// <param name="newState">The new state or state change arguments.</param>
      /// <param name="undoName">The undo name.</param>
      /// <param name="redoName">The redo name.</param>
      public MementoUndoUnit(IStateAccessor support, object subject, object oldState, object newState, string undoName,
                        string redoName)
          : base(undoName, redoName)
      {
          accessor = support;
          this.subject = subject;
          this.oldState = oldState;
          this.newState = newState;
      }


      protected override void UndoCore()
      {
          accessor.SetState(subject, oldState);
      }
      protected override void RedoCore()
      {
          accessor.SetState(subject, this.newState);
      }

      public override bool TryMerge(IUndoUnit unit)
      {
          if (unit is MementoUndoUnit)
          {
              MementoUndoUnit ru = (MementoUndoUnit) unit;
              // Both operands are typed object, so this is reference equality; distinct subjects
              // never merge, even when they compare equal.
              if (ru.subject == subject)
              {
                  // Keeps this unit's old state and takes the other unit's new state, so one
                  // undo spans both changes.
                  this.newState = ru.newState;
                  return true;
              }
          }
          return false;
      }

      public override bool TryAbsorb(IUndoUnit unit)
      {
          if (unit is MementoUndoUnit)
          {
              MementoUndoUnit ru = (MementoUndoUnit)unit;
              if (ru.subject == subject)
              {
                  // The reverse of TryMerge: takes the other unit's old state and keeps this
                  // unit's new state, so undo returns to the state before the other unit's
                  // change.
                  oldState = ru.oldState;
                  return true;
              }
          }
          return false;
      }

      /// <summary>
      /// Returns a string representation of this instance.
      /// </summary>
      public override string ToString()
      {
          return GetType().Name + "{ Support: " + accessor + ", Subject: " + subject + ", OldState: " + oldState + ", NewState: " + this.newState + "}";
      }

      /// <summary>
      /// The state accessor to use to apply changes.
      /// </summary>
      private readonly IStateAccessor accessor;

      /// <summary>
      /// The subject object that is changed.
      /// </summary>
      private readonly object subject;

      /// <summary>
      /// The old state.
      /// </summary>
      private object oldState;

      /// <summary>
      /// The new state.
      /// </summary>
      private object newState;
  }
}
