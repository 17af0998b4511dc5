// Stand-in for the platform's actions of a tree browser's panel that its descriptor runs: the tree's nodes expanded.
namespace JetBrains.IDE.TreeBrowser
{
  public interface ITreePanelActions
  {
    void ExpandAll();
  }
}
