using System;
using System.IO;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DocumentManagers;
using JetBrains.Application.changes;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.ExternalSources.ILViewer;
using JetBrains.MelbeTra.ExternalSources.ILViewer.Highlighting;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.ILViewer;
using JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.ILViewer.Actions;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class IlViewerTests
  {
    private sealed class UIApplication : JetBrains.Application.UI.Components.IUIApplication
    {
      public UIApplication(IShellLocks locks) => ShellLocks = locks;
      public IShellLocks ShellLocks { get; }
    }

    private sealed class ActionBars : IActionBarManager
    {
      public IActionManager ActionManager { get; } = new ActionManager();
    }

    public static int Add(int left, int right) => left > right ? left + right : right;

    private sealed class Viewer
    {
      public readonly LifetimeDefinition Lifetime = new LifetimeDefinition();
      public readonly ISolution Solution;
      public readonly ToolWindowManager ToolWindows = new ToolWindowManager();
      public readonly IlViewerToolWindowDescriptor Descriptor = new IlViewerToolWindowDescriptor();
      public readonly IlSynchronizationHighlightingManager Highlighting = new IlSynchronizationHighlightingManager();
      public readonly BaseIlViewerModel Model;

      public Viewer()
      {
        Solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "il.sln")), null, null, null, null);
        var locks = new ShellLocks();
        var container = new ComponentContainer(Lifetime.Lifetime, "Solution");
        foreach (var component in new object[]
                 {
                   Solution, new SolutionOwner(), locks, new UIApplication(locks), new ActionBars(), ToolWindows, Descriptor, Highlighting,
                   new IlViewerManager(Highlighting), new DocumentManager(new ChangeManager()), new JetBrains.TextControl.WinFormsImpl.TextControlManager(new RunningTextControls())
                 })
          container.Register(component);
        SolutionModelEx.AttachComponentContainer(Solution, container);

        // The solution's container makes the model and the register, which registers the window's content.
        Model = (BaseIlViewerModel) container.Create(typeof(BaseIlViewerModel));
        container.Register(Model);
        container.Create(typeof(IlViewerToolWindowRegister));
      }
    }

    [Test]
    public void TheViewerShowsTheIlOfAMethodInItsWindowAndFollowsItsCaret()
    {
      var viewer = new Viewer();
      var window = viewer.ToolWindows.Classes[viewer.Descriptor].Show(true);
      var viewModel = (IlViewerViewModel) window.Content;
      Assert.That(viewer.Model.ViewModel, Is.SameAs(viewModel));

      var ilLifetime = Lifetime.Define(viewer.Lifetime.Lifetime);
      viewer.Model.ShowIl(ilLifetime.Lifetime, typeof(IlViewerTests).GetMethod(nameof(Add)));

      var textControl = viewModel.TextControl.Value;
      Assert.That(viewModel.TextControlElement.Value, Is.Not.Null);
      Assert.That(viewModel.UnavailabilityReason.Value, Is.Null);
      var text = textControl.Document.GetText();
      StringAssert.StartsWith(".method JetBrains.PsiFeatures.UIInteractive.Features.Tests.IlViewerTests::Add", text);
      StringAssert.Contains(": ldarg.0", text);
      StringAssert.Contains(": add", text);
      StringAssert.Contains(": ret", text);
      var lineCount = (int) textControl.Document.GetLineCount();
      Assert.That(viewModel.Lines.Value.StartLine, Is.EqualTo(1));
      Assert.That(viewModel.Lines.Value.EndLine, Is.EqualTo(lineCount - 1));

      // The caret moved in the IL text makes the caret's line the viewer's lines.
      textControl.Caret.MoveTo(textControl.Coords.FromDocOffset(textControl.Document.GetLineStartOffset((JetBrains.Util.dataStructures.TypedIntrinsics.Int32<DocLine>) 3)),
        CaretVisualPlacement.Generic);
      Assert.That(viewModel.Lines.Value, Is.EqualTo(new LineRange(3)));

      // Hidden, the window drops the highlights; once the IL's lifetime ends, the text control leaves the view model.
      Assert.That(viewer.Highlighting.TryGetHighlighting(textControl), Is.Not.Null);
      window.Visible.Value = false;
      Assert.That(viewer.Highlighting.TryGetHighlighting(textControl), Is.Null);
      ilLifetime.Terminate();
      Assert.That(viewModel.TextControl.Value, Is.Null);
      Assert.That(viewModel.TextControlElement.Value, Is.Null);
      viewer.Lifetime.Terminate();
    }

    [Test]
    public void TheActionIsOfferedOverATextControlAndShowsTheViewerWithTheReasonItShowsNoIl()
    {
      var viewer = new Viewer();
      var action = new ViewIlCodeActionHandler();
      var contexts = new DataContexts();
      Assert.That(action.Update(contexts.Empty, null, null), Is.False);

      var textControl = viewer.Solution.GetComponent<ITextControlManager>().CreateTextControl(
        new CreateParams(viewer.Lifetime.Lifetime, new Document("class C {}", System.Text.Encoding.UTF8), null));
      var context = contexts.CreateWithDataRules(viewer.Lifetime.Lifetime,
        DataRules.AddRule("Solution", ProjectModelDataConstants.SOLUTION, viewer.Solution)
          .AddRule("TextControl", TextControlDataConstants.TEXT_CONTROL, _ => textControl));
      Assert.That(action.Update(context, null, null), Is.True);

      action.Execute(context, null);
      var viewModel = (IlViewerViewModel) viewer.ToolWindows.Classes[viewer.Descriptor].Instance.Content;
      Assert.That(viewModel.UnavailabilityReason.Value, Is.EqualTo("Build your project to view IL"));
      viewer.Lifetime.Terminate();
    }
  }
}
