// Stand-in for the platform's section of a tree: a model under a title.
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement
{
  public class TreeSection
  {
    public TreeSection(TreeModel model, string title)
    {
      Model = model;
      Title = title;
    }

    public TreeModel Model { get; }

    public string Title { get; }
  }
}
