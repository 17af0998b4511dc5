using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class BreakpointsTests
  {
    /// <summary>The breakpoints' actions act on the models of the selected rows and all below them, each model once.</summary>
    [Test]
    public void TheSelectionGivesTheModelsOfTheSelectedRowsAndTheirDescendantsOnce()
    {
      var first = new object();
      var group = new TreeModelNode(null, "group");
      var row = new TreeModelNode(group, first);
      group.Children.Add(row);
      group.Children.Add(new TreeModelNode(group, new object()));
      var contexts = new DataContexts();
      contexts.RegisterDataRule(Lifetime.Eternal, "Selection", TreeModelBrowser.TREE_MODEL_NODES, _ => new[] {group, row});

      var selected = TreeBrowserSelectionHelper.GetSelectedItems<object>(contexts.Empty).ToList();
      Assert.That(selected, Has.Count.EqualTo(3));
      Assert.That(selected.Count(model => model == first), Is.EqualTo(1));
      Assert.That(TreeBrowserSelectionHelper.GetSelectedItems<string>(contexts.Empty), Is.EqualTo(new[] {"group"}));
      Assert.That(TreeBrowserSelectionHelper.GetSelectedItems<object>(new DataContexts().Empty), Is.Empty);
    }
  }
}
