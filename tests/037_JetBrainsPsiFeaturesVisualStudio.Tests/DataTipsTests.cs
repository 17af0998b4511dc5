using System;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class DataTipsTests
  {
    /// <summary>The data tip of a local of the frame that the debugger stands in: the local, and its children.</summary>
    [Test]
    public void ShowsTheLocalOfTheFrameWithItsChildren()
    {
      var frame = new Frame("Main", @"C:\src\Program.cs",
        new Value("count", "int") {Text = "3"},
        new Value("order", "Shop.Order", new Value("Customer", "Shop.Customer"), new Value("Total", "decimal") {Text = "12.5"}) {Text = "{Shop.Order}"});
      using var solution = new DebuggerSolution(new VisualStudio());
      // Not ended: ending it releases Visual Studio's COM objects, which managed stand-ins aren't.
      var modelLifetime = new JetBrains.Lifetimes.LifetimeDefinition().Lifetime;
#pragma warning disable 618
      var model = DebugDataTipDescriptor.LocalDebugDataTipTreeModel.Create(modelLifetime, solution.Solution, solution.Get<VsDebuggerSettings>(), frame, "order");
#pragma warning restore 618

      var root = (DebugProperty2) model.RootNode;
      Assert.That((root.GetName(), root.GetValue()), Is.EqualTo(("order", "{Shop.Order}")));
      Assert.That(model.CanHaveChildren(root), Is.True);
      Assert.That(model.IsOutgoingBuilt(root), Is.False);
      // As the browser does when the node is expanded: its children are built, then read.
      var built = model.BuildOutgoingAsync(root);
      JetDispatcher.Run(() => !built.IsCompleted, TimeSpan.FromSeconds(10));
      Assert.That(model.IsOutgoingBuilt(root), Is.True);
      Assert.That(model.GetOutgoing(root).Cast<DebugProperty2>().Select(child => (child.GetName(), child.GetValue())),
        Is.EqualTo(new[] {("Customer", ""), ("Total", "12.5")}));
    }

    /// <summary>A tree stops where a node repeats one above it: a keyed item or a base is a repeat when it is the same
    /// value; no other member is.</summary>
    [Test]
    public void SpotsRecursionOnlyAtTheSameKeyedItemOrBase()
    {
      using var solution = new DebuggerSolution(new VisualStudio());
      var settings = solution.Get<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide);
      DebugProperty2 Property(string name) => DebugProperty2.CreateFromProperty(new Value(name, "object"), null, null, null, true, settings);
      var model = new DebugDataTipDescriptor.PropertyDebugDataTipTreeModel(solution.Lifetime, solution.Solution, () => Property("root"));

      var keyed = Property("[Key]");
      var baseOf = Property("base");
      var indexed = Property("[0]");
      var member = Property("Total");
      Assert.That(model.RecursionPreventionCompare(keyed, keyed), Is.True);
      Assert.That(model.RecursionPreventionCompare(keyed, Property("[Key]")), Is.False);
      Assert.That(model.RecursionPreventionCompare(baseOf, baseOf), Is.True);
      Assert.That(model.RecursionPreventionCompare(indexed, indexed), Is.False, "an index is compared by value");
      Assert.That(model.RecursionPreventionCompare(member, member), Is.False);
    }
  }
}
