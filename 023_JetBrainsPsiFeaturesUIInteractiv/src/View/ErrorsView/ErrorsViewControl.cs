using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.AbstractTreeBuilder;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
  /// <summary>
  /// The tree of the errors view: a node for each file with errors (of the errors' group of the results), holding a node
  /// for each of its errors; the ignored ones only while they are shown. The nodes are presented by the errors tree's
  /// presenter; the control makes them again on each update.
  /// </summary>
  public class ErrorsViewControl : TreeView
  {
    public static readonly DataConstant<ErrorsViewControl> CONTROL_DATA_CONSTANT = new DataConstant<ErrorsViewControl>("ErrorsViewControl");

    private readonly ErrorsTreePresenter myPresenter;
    private bool myShowIgnoredIssues;

    public ErrorsViewControl(HighlightingResultsMap issueSet)
    {
      TreeStructure = new ErrorsTreeStructure(issueSet.Errors);
      myPresenter = new ErrorsTreePresenter(this, issueSet);
      DoUpdate();
    }

    public ErrorsTreeStructure TreeStructure { get; }

    public bool ShowIgnoredIssues
    {
      get => myShowIgnoredIssues;
      set
      {
        myShowIgnoredIssues = value;
        DoUpdate();
      }
    }

    /// <summary>The items of the nodes selected.</summary>
    public IEnumerable<object> Selection => SelectedNode != null ? new[] {SelectedNode.Tag} : new object[0];

    /// <summary>Makes the nodes again from the issues now.</summary>
    public void DoUpdate()
    {
      Nodes.Clear();
      var group = TreeStructure.IssueGroup;
      foreach (var file in group.GetFilesWithIssues(ShowIgnoredIssues).Where(file => file.File != null))
      {
        var projectFile = file.File.ToProjectFile();
        var provider = projectFile != null
          ? new IssueSourceFileProvider(new ProjectModelElementEnvoy(projectFile, file.File.PsiModule?.TargetFrameworkId))
          : new IssueSourceFileProvider(file);
        var fileItem = CreateItem(provider);
        foreach (var issue in group.GetIssues(file, ShowIgnoredIssues).OrderBy(issue => issue.NavigationOffset))
          fileItem.Nodes.Add(CreateItem(IssueOccurrence.Create(issue, provider.GetEnvoy())));
        Nodes.Add(fileItem);
      }
    }

    /// <summary>Selects the node of the file.</summary>
    public void Select(IPsiSourceFile sourceFile)
    {
      foreach (TreeNode node in Nodes)
        if (((IssueSourceFileProvider) node.Tag).GetPsiSourceFile() == sourceFile)
          SelectedNode = node;
    }

    private TreeNode CreateItem(object value)
    {
      var node = new Node();
      myPresenter.UpdateNode(node, value);
      return new TreeNode(node.PresentableItem.RichText.Text) {Tag = value};
    }

    private sealed class Node : IAbstractTreeNode
    {
      public IPresentableItem PresentableItem { get; } = new PresentableItem();
    }

    /// <summary>The structure of the tree: the group of issues it shows, and the issues under a node.</summary>
    public sealed class ErrorsTreeStructure
    {
      public ErrorsTreeStructure(IIssueGroup issueGroup)
      {
        IssueGroup = issueGroup;
      }

      public IIssueGroup IssueGroup { get; }

      /// <summary>The issues of the node's item (an issue, or a file's) that are ignored or not, as asked.</summary>
      public IEnumerable<IIssue> IterateIssues(object item, bool ignored)
      {
        switch (item)
        {
          case IIssueOccurrence occurrence:
            return occurrence.Issue.Ignored == ignored ? new[] {occurrence.Issue} : new IIssue[0];
          case IssueSourceFileProvider provider when provider.GetSourceFilePtr() is SourceFilePtr file:
            return IssueGroup.GetIssues(file, true).Where(issue => issue.Ignored == ignored).ToList();
          default:
            return new IIssue[0];
        }
      }
    }
  }
}
