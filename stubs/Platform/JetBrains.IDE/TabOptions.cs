// Stand-in for the IDE's options of the editor tab that a navigation opens.
namespace JetBrains.IDE
{
  [System.Flags]
  public enum TabOptions
  {
    Default,
    TryReuseTab = 0,
    Unknown = 1,
    DoNotTransferFocus = 2,
    FocusSource = 4,
    UsePreviewTab = 8,
    SelectNewOrExisting = 16,
    PreviewIfPossible = 32,
    PreviewTab = 64,
    /// <summary>A tab that is not a preview stays one.</summary>
    KeepNotPreview = 128
  }
}
