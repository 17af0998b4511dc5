// Stand-in for the platform's handler of a tree grid node's checked state changing: told the node and its states.
namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser
{
  public delegate void NodeCheckedStateChangedEventHandler(object sender, NodeCheckedStateChangedEventArgs args);
}
