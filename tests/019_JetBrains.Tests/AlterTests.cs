using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Common.Alter;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class AlterTests
  {
    /// <summary>
    /// A text control's action that an intercepting handler suppresses is disabled in the IDE while any such handler
    /// stands, and enabled again when the last goes; handlers of other actions, or that don't suppress, leave it be.
    /// </summary>
    [Test]
    public void SuppressingHandlersDisableTheIdesCommand()
    {
      using (var ends = new ShellEnds())
      {
        var state = new AlterState(ends.Lifetime, ends.Backend);
        var events = new ActionEvents();
        new AlterHackGlueOverridenActions(ends.Lifetime, events, state);
        var typing = new ActionDef("TextControl.Backspace");

        events.OnHandlerAdded(new Interceptor(false), typing);
        events.OnHandlerAdded(new Interceptor(true), new ActionDef("Other"));
        Assert.That(state.DisabledCommands, Is.Empty);

        var first = new Interceptor(true);
        var second = new Interceptor(true);
        events.OnHandlerAdded(first, typing);
        Assert.That(state.DisabledCommands, Is.EquivalentTo(new[] {"TextControl.Backspace"}));
        events.OnHandlerAdded(second, typing);
        events.OnHandlerRemoved(first, typing);
        Assert.That(state.DisabledCommands, Is.EquivalentTo(new[] {"TextControl.Backspace"}));
        events.OnHandlerRemoved(second, typing);
        Assert.That(state.DisabledCommands, Is.Empty);
      }
    }

    private sealed class Interceptor : IAction, IAlterInterceptHandler
    {
      public Interceptor(bool suppress) => AlterSuppress = suppress;

      public bool AlterSuppress { get; }
    }

    private sealed class ActionDef : IActionDefWithId
    {
      public ActionDef(string id) => ActionId = id;

      public string ActionId { get; }
    }
  }
}
