using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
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
      var frame = new Frame("Main", @"C:\src\Program.cs",
        new Value("order", "Shop.Order", new Value("Total", "int") {Text = "12"}, new Value("Count", "int") {Text = "3"},
          new Value("Lines", "int[]", new Value("[0]", "int"))) {Text = "{Shop.Order}"});
      using var solution = new DebuggerSolution(new VisualStudio());
      // Not ended: ending it releases Visual Studio's COM objects, which managed stand-ins aren't.
      var modelLifetime = new JetBrains.Lifetimes.LifetimeDefinition().Lifetime;
#pragma warning disable 618
      var model = DebugDataTipDescriptor.LocalDebugDataTipTreeModel.Create(modelLifetime, solution.Solution, solution.Get<VsDebuggerSettings>(), frame, "order");
#pragma warning restore 618
      var root = (DebugProperty2) model.RootNode;
      var built = model.BuildOutgoingAsync(root);
      JetDispatcher.Run(() => !built.IsCompleted, TimeSpan.FromSeconds(10));
      var children = model.GetOutgoing(root).Cast<DebugProperty2>().ToList();
      IDataContext Selecting(params DebugProperty2[] selected) =>
        solution.DataContexts.CreateWithDataRules(solution.Lifetime,
          new DataRule<IList<DebugProperty2>>("Selected", DebugObjectExplorerDataConstants.DEBUG_PROPERTIES, selected));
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
  }
}
