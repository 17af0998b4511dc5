using System;
using NUnit.Framework;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The canvas's input modes run on the state machine: an event takes the first transition out of the current state
  /// whose filter accepts it, its handler runs and the target is entered; an event that no transition accepts leaves the
  /// machine where it is.
  /// </summary>
  public class StateMachineTests
  {
    [Test]
    public void AnAcceptedEventTakesItsTransitionAndOthersAreIgnored()
    {
      var machine = new StateMachine();
      State pressed = machine.CreateState();
      int handled = 0;
      machine.AddTransition(machine.StartState, pressed, (source, args) => args is PressArgs, t => handled++);

      machine.Run(this, EventArgs.Empty);
      Assert.That(machine.CurrentState, Is.SameAs(machine.StartState));
      Assert.That(handled, Is.EqualTo(0));

      machine.Run(this, new PressArgs());
      Assert.That(machine.CurrentState, Is.SameAs(pressed));
      Assert.That(handled, Is.EqualTo(1));
    }

    [Test]
    public void AnEventRunFromAHandlerIsTakenInTheSameRun()
    {
      var machine = new StateMachine();
      State pressed = machine.CreateState();
      State released = machine.CreateState();
      machine.AddTransition(machine.StartState, pressed, (source, args) => args is PressArgs, t => machine.Run(this, new ReleaseArgs()));
      machine.AddTransition(pressed, released, (source, args) => args is ReleaseArgs, null);

      machine.Run(this, new PressArgs());
      Assert.That(machine.CurrentState, Is.SameAs(released));
    }

    [Test]
    public void AnyOfNeedsOneFilterAndAllOfAndAndNeedBoth()
    {
      IEventFilter yes = RecognizerFactory.AllOf();
      IEventFilter no = yes.Not();

      Assert.That(RecognizerFactory.AnyOf(yes, no).Filter(this, EventArgs.Empty), Is.True);
      Assert.That(RecognizerFactory.AllOf(yes, no).Filter(this, EventArgs.Empty), Is.False);
      Assert.That(yes.And(no).Filter(this, EventArgs.Empty), Is.False);
      Assert.That(no.Or(yes).Filter(this, EventArgs.Empty), Is.True);
    }

    private sealed class PressArgs : EventArgs
    {
    }

    private sealed class ReleaseArgs : EventArgs
    {
    }
  }
}
