/*
 * Action that writes a textual dump of a live tree model. Both Update and Execute look up the tree
 * descriptor in the data context and require its model to be a LiveTreeModel. The dump is built by
 * DumpModel and handed to Dumper.DumpToNotepad as a writer callback.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New.Internal
{
  [Action("TreeModelBrowser.DumpTree", "Dump tree")]
  public class DumpTreeAction : IExecutableAction
  {
    /// <summary>
    /// Enables the action only when the context holds a LiveTreeModelBrowserDescriptor whose model
    /// is a LiveTreeModel. Any other context disables it.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var treeDescriptor = context.GetData(TreeModelBrowser
        .TREE_MODEL_DESCRIPTOR) as LiveTreeModelBrowserDescriptor;
      if (treeDescriptor == null)
        return false;
      return treeDescriptor.Model is LiveTreeModel;
    }

    /// <summary>
    /// Repeats the Update checks because the context can change between update and execution. A
    /// failed check returns silently.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var treeDescriptor = context.GetData(TreeModelBrowser
        .TREE_MODEL_DESCRIPTOR) as LiveTreeModelBrowserDescriptor;
      if (treeDescriptor == null)
        return;
      var model = treeDescriptor.Model;
      var liveModel = model as LiveTreeModel;
      if (liveModel == null)
        return;
      Dumper.DumpToNotepad(writer => DumpModel(writer, liveModel));
    }

    /// <summary>
    /// Holds the model's read lock for the whole dump, so the three sections describe one
    /// consistent state. The output has three sections: "Children", checked for parent consistency;
    /// "ChildrenRaw", unchecked; and the children updater's own dump when it implements IDumpable.
    /// </summary>
    public static void DumpModel(StreamWriter writer, LiveTreeModel treeModel)
    {
      using (treeModel.Lock.ReadLock.Using())
      {
        var roots = treeModel.Roots;

        writer.WriteLine("Children");
        foreach (var node in roots)
          Visit(null, node, treeModel, node1 => node1.Children, writer, true, 0);

        writer.WriteLine("ChildrenRaw");
        foreach (var node in roots)
          Visit(null, node, treeModel, node1 => node1.ChildrenRaw, writer, false, 0);

        writer.WriteLine("Dump");
        (treeModel.NodeChildrenUpdater as IDumpable)?.Dump(writer);
      }
    }

    /// <summary>
    /// Depth-first, pre-order walk that indents each node by one space per level. For example, a
    /// root is printed at shift 0 and its grandchild at shift 2 with two leading spaces. A root's
    /// expected parent is null, so a root whose Parent is set gets a warning line.
    /// </summary>
    private static void Visit(ITreeModelNode parent, ITreeModelNode node, TreeModel model,
      System.Func<ITreeModelNode, IEnumerable<ITreeModelNode>> getEnumerable, TextWriter writer,
      bool shouldCheckContainer, int shift)
    {
      var prefix = new string(' ', shift);
      writer.WriteLine("{0}{1}", prefix, node);

      if (shouldCheckContainer)
      {
        var actualParent = node.Parent;
        if (!ReferenceEquals(actualParent, parent))
          writer.WriteLine(
            "Achtung! node.Parent and container are not equal. actual parent = {0}. expected parent = {1}.",
            actualParent, parent);
      }

      foreach (var child in getEnumerable(node))
        Visit(node, child, model, getEnumerable, writer, shouldCheckContainer, shift + 1);
    }
  }
}
