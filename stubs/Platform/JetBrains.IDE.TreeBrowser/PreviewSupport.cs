// Stand-in for the platform's choice of whether a tree browser previews the code of its nodes.
namespace JetBrains.IDE.TreeBrowser
{
  public enum PreviewSupport
  {
    Enabled,
    Disabled,
    /// <summary>The preview's editor beside the tree, on its right, with a grip between them.</summary>
    EditorOnLeftGripEditorOnRight,

    /// <summary>The preview shows the view model of the control made for it.</summary>
    Automation
  }
}
