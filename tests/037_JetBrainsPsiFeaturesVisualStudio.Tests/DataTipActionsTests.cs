using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Actions;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class DataTipActionsTests
  {
    /// <summary>The data tip's hexadecimal action on the selected values: a leaf is marked under its parent's type and
    /// unmarked when run again; a value with children is passed over; a selection of marked and unmarked hides it.</summary>
    [Test]
    public void MarksALeafHexadecimalUnderItsParentsTypeAndUnmarksIt()
    {
      using var solution = new DebuggerSolution(new VisualStudio());
      var (root, children) = DataTipOf(solution, "order", new Value("order", "Shop.Order", new Value("Total", "int") {Text = "12"},
        new Value("Count", "int") {Text = "3"}, new Value("Lines", "int[]", new Value("[0]", "int"))) {Text = "{Shop.Order}"});
      IDataContext Selecting(params DebugProperty2[] selected) => Selection(solution, selected);
      var helper = new DebugVisualizerSettingHelper(solution.Get<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide));
      var action = new DebugPropertyHexadecimalPropertyAction();

      var presentation = new ActionPresentation();
      Assert.That(action.Update(Selecting(children[0]), presentation, null), Is.True);
      Assert.That(presentation.Image, Is.Null);
      action.Execute(Selecting(children[0], children[2]), null);
      Assert.That(helper.GetHexadecimalChildren(root), Is.EqualTo(new[] {"Total"}), "a value with children isn't marked");

      presentation = new ActionPresentation();
      Assert.That(action.Update(Selecting(children[0]), presentation, null), Is.True);
      Assert.That(presentation.Image, Is.EqualTo(CommonThemedIcons.MenuItemCheck.Id));
      presentation = new ActionPresentation();
      Assert.That(action.Update(Selecting(children[0], children[1]), presentation, null), Is.False);
      Assert.That(presentation.Visible, Is.False);

      action.Execute(Selecting(children[0]), null);
      Assert.That(helper.GetHexadecimalChildren(root), Is.Empty);
    }

    /// <summary>The data tip's copy action: each selected value a line of its name and value as its row presents them, a
    /// value marked hexadecimal in hexadecimal, the debugger's hexadecimal text of an int in decimal, a long text cut
    /// at 100 characters with its closing quote.</summary>
    [Test]
    public void CopiesTheSelectedValuesAsTheirRowsPresentThem()
    {
      var clipboard = new HostClipboard();
      using var solution = new DebuggerSolution(new VisualStudio(), clipboard);
      var longText = "\"" + new string('a', 120) + "\"";
      var (root, children) = DataTipOf(solution, "order", new Value("order", "Shop.Order", new Value("Total", "int") {Text = "12"},
        new Value("Flags", "int") {Text = "0xffffffff"}, new Value("Note", "string") {Text = longText}) {Text = "{Shop.Order}"});
      new DebugVisualizerSettingHelper(solution.Get<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide))
        .SetHexadecimalChildren(root, new List<string> {"Total"});

      var action = new DebugPropertyCopyAction();
      Assert.That(action.Update(Selection(solution), new ActionPresentation(), null), Is.False, "nothing selected");
      action.Execute(Selection(solution, children.ToArray()), null);

      Assert.That(clipboard.Text.Split(new[] {Environment.NewLine}, StringSplitOptions.None), Is.EqualTo(new[]
      {
        "Total=0x0000000c", "Flags=-1", "Note=" + longText.Substring(0, 100) + "...\""
      }));
    }

    /// <summary>The data tip of the frame's local, with its children built as the browser builds them when it is
    /// expanded.</summary>
    private static (DebugProperty2 Root, IList<DebugProperty2> Children) DataTipOf(DebuggerSolution solution, string name, Value local)
    {
      var frame = new Frame("Main", @"C:\src\Program.cs", local);
      // Not ended: ending it releases Visual Studio's COM objects, which managed stand-ins aren't.
      var modelLifetime = new JetBrains.Lifetimes.LifetimeDefinition().Lifetime;
#pragma warning disable 618
      var model = DebugDataTipDescriptor.LocalDebugDataTipTreeModel.Create(modelLifetime, solution.Solution, solution.Get<VsDebuggerSettings>(), frame, name);
#pragma warning restore 618
      var root = (DebugProperty2) model.RootNode;
      var built = model.BuildOutgoingAsync(root);
      JetDispatcher.Run(() => !built.IsCompleted, TimeSpan.FromSeconds(10));
      return (root, model.GetOutgoing(root).Cast<DebugProperty2>().ToList());
    }

    /// <summary>The data context of the data tip's rows selected.</summary>
    private static IDataContext Selection(DebuggerSolution solution, params DebugProperty2[] selected) =>
      solution.DataContexts.CreateWithDataRules(solution.Lifetime,
        new DataRule<IList<DebugProperty2>>("Selected", DebugObjectExplorerDataConstants.DEBUG_PROPERTIES, selected.Length == 0 ? null : selected));

    /// <summary>The host's clipboard, holding the text set.</summary>
    private sealed class HostClipboard : Clipboard
    {
      public HostClipboard() : base(JetBrains.Lifetimes.Lifetime.Eternal, null)
      {
      }

      public string Text { get; private set; }

      public override void SetText(string text) => Text = text;
    }
  }
}
