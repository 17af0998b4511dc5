/*
 * Tests of the backend's alter. The first test checks that the glue of overridden actions disables
 * an IDE command only while at least one suppressing intercept handler of that action is
 * registered. The second builds a shell container by hand with the services the alter components
 * need, and gets the typing and selection alters so they exist before any commit runs. It then
 * sends the IDE's selection and typing as commits and checks the document, the text control's
 * selection and every request the alter model reports as committed. Interceptor and ActionDef give
 * the action events a handler with a set suppress flag and a definition with only an id.
 */
using System.Collections.Generic;
using System.Text;
using JetBrains.Application;
using JetBrains.Application.Alter;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.TypingAssist;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Backend.TextControl.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Common;
using JetBrains.Platform.VisualStudio.Protocol.Common.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.Transport;
using JetBrains.TextControl.WinFormsImpl;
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
        // The glue is made only for what it does on construction: from here on, handler events
        // raised on events change the disabled commands of state.
        new AlterHackGlueOverridenActions(ends.Lifetime, events, state);
        // The disabled command is named by the action id, so the asserts below look for this same
        // string.
        var typing = new ActionDef("TextControl.Backspace");

        // A handler that doesn't suppress, and a suppressing handler of another action: neither
        // disables anything.
        events.OnHandlerAdded(new Interceptor(false), typing);
        events.OnHandlerAdded(new Interceptor(true), new ActionDef("Other"));
        Assert.That(state.DisabledCommands, Is.Empty);

        // Two suppressing handlers of one action show that the command stays disabled until the
        // last of them is removed.
        var first = new Interceptor(true);
        var second = new Interceptor(true);
        events.OnHandlerAdded(first, typing);
        Assert.That(state.DisabledCommands, Is.EquivalentTo(new[] {"TextControl.Backspace"}));
        events.OnHandlerAdded(second, typing);
        // With second still registered, removing first leaves the command disabled.
        events.OnHandlerRemoved(first, typing);
        Assert.That(state.DisabledCommands, Is.EquivalentTo(new[] {"TextControl.Backspace"}));
        events.OnHandlerRemoved(second, typing);
        Assert.That(state.DisabledCommands, Is.Empty);
      }
    }

    /// <summary>
    /// The IDE's commit of a character typed in its editor reaches the backend's text control through the backend's
    /// alter: the typing executor types it, the final typing handler replaces the selection with it in the document, and
    /// the selection collapsed goes back to the IDE. The IDE's selection, applied, is not sent back; a selection that
    /// the backend makes goes to the IDE as a commit, within the document.
    /// </summary>
    [Test]
    public void TheIdesTypingAndSelectionReachTheBackendsTextControl()
    {
      using (var ends = new ShellEnds())
      {
        // One set of running text controls is registered and also given to the text control
        // manager, so both see the same controls.
        var running = new RunningTextControls();
        var dataContexts = new DataContexts();
        // The catalog is made for IBackendAlterTestZone, so the backend's alter components are
        // among the shell components.
        var shell = new ComponentContainer(ends.Lifetime, "Shell")
          .RegisterCatalog<ShellComponentAttribute>(new ShellPartCatalogSet(BackendCatalog.Create(typeof(IBackendAlterTestZone))))
          .Register(new ShellLocks()).Register(ends.Backend).Register(ends.Backend.Protocol).Register(new SettingsStore())
          .Register(new TextControlTypingHandlers()).Register(running).Register(new TextControlManager(running))
          .Register(new ActionDefs()).Register(new ActionHandlers()).Register(dataContexts)
          .Register(new RunningDocuments()).Register(new DocumentChangeManager());
        // These four are created by the container, which fills their dependencies from what is
        // registered above, and are registered before the alters are got.
        shell.Register(shell.Create(typeof(AlterSettings))).Register(shell.Create(typeof(InprocessAlterScheduler)))
          .Register(shell.Create(typeof(BackendAlterModel))).Register(shell.Create(typeof(AlterSerializer)));
        // Got only so that they are created: the typing alter changes the document and the
        // selection alter sends selections back, and the asserts below rest on both.
        shell.Get<FinalTypingHandlerAlter>();
        shell.Get<SelectionNotifierAlter>();
        var alter = shell.Get<BackendAlter>();
        var committed = new List<IAlterRequest>();
        // Collects the request of each commit the model reports, the IDE's and the backend's
        // alike; runnables that are not commits are skipped.
        alter.Model.OnCommitted.Advise(ends.Lifetime, runnable =>
        {
          if (runnable is AlterCommit commit)
            committed.Add(commit.AlterRequest);
        });
        var document = new Document("ab", Encoding.UTF8);
        var textControl = shell.Get<TextControlManager>().CreateTextControl<ITextControl>(new CreateParams(ends.Lifetime, document, null));
        var serializer = shell.Get<AlterSerializer>();

        // On the document "ab" this selects "b", offsets 1 to 2.
        var selection = new[] {new DocOffsetAndVirtualRange(new DocOffsetAndVirtual(1), new DocOffsetAndVirtual(2))};
        // A commit of the IDE with no old selection and the one new range.
        var select = serializer.CreateCommit(alter.BackendRevision, new AlterSelectionRequest(textControl.Id, new DocOffsetAndVirtualRange[0], selection));
        Assert.That(alter.RequestExecute(select), Is.SameAs(SuccessAlterResponse.Instance));
        Assert.That(textControl.Transport.AwdSelection.Value, Is.EqualTo(selection));
        // Only the IDE's own commit is listed: applying its selection sends no commit back.
        Assert.That(committed, Is.EqualTo(new[] {select.AlterRequest}));

        // Typing 'x' over the selected "b" replaces it, so "ab" becomes "ax".
        var type = serializer.CreateCommit(alter.BackendRevision, new AlterTypingRequest(textControl.Id, 'x'), "Type");
        Assert.That(alter.RequestExecute(type), Is.SameAs(SuccessAlterResponse.Instance));
        Assert.That(document.GetText(), Is.EqualTo("ax"));
        Assert.That(committed[1], Is.SameAs(type.AlterRequest));
        // The last commit is the selection the backend collapses after typing, an empty range at
        // offset 1.
        var collapsed = (AlterSelectionRequest) committed[committed.Count - 1];
        Assert.That(collapsed.New, Is.EqualTo(new[] {new DocOffsetAndVirtualRange(new DocOffsetAndVirtual(1), new DocOffsetAndVirtual(1))}));
        // Kept so the commit of the next change is found at index count.
        var count = committed.Count;

        // The backend sets its own selection, offsets 0 to 1; exactly one commit must follow,
        // already there when the next line runs.
        textControl.Selection.Ranges.Value = new JetBrains.Util.EquatableList<JetBrains.TextControl.Coords.TextControlPosRange>(new[]
            {new JetBrains.TextControl.Coords.TextControlPosRange(textControl.Coords.FromDocOffset(0), textControl.Coords.FromDocOffset(1))});
        Assert.That(committed.Count, Is.EqualTo(count + 1));
        Assert.That(((AlterSelectionRequest) committed[count]).New,
          Is.EqualTo(new[] {new DocOffsetAndVirtualRange(new DocOffsetAndVirtual(0), new DocOffsetAndVirtual(1))}));

        // A selection that ends past the document's end goes to the IDE clamped to that end.
        textControl.Transport.AwdSelection.Value = new[] {new DocOffsetAndVirtualRange(new DocOffsetAndVirtual(1), new DocOffsetAndVirtual(5))};
        // In "ax", two characters long, the range 1 to 5 is sent as 1 to 2.
        Assert.That(((AlterSelectionRequest) committed[committed.Count - 1]).New,
          Is.EqualTo(new[] {new DocOffsetAndVirtualRange(new DocOffsetAndVirtual(1), new DocOffsetAndVirtual(2))}));
      }
    }

    /// <summary>The backend's zones with the alters of the text controls.</summary>
    public interface IBackendAlterTestZone : IBackendProjectModelTestZone, JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.Platform.VisualStudio.Protocol.Zones.IVisualStudioAlterZone>
    {
    }

    /// <summary>
    /// The glue reads AlterSuppress to decide whether the handler's action is disabled.
    /// </summary>
    private sealed class Interceptor : IAction, IAlterInterceptHandler
    {
      public Interceptor(bool suppress) => AlterSuppress = suppress;

      public bool AlterSuppress { get; }
    }

    /// <summary>
    /// Carries only the id that the glue turns into the command it disables.
    /// </summary>
    private sealed class ActionDef : IActionDefWithId
    {
      public ActionDef(string id) => ActionId = id;

      public string ActionId { get; }
    }
  }
}
