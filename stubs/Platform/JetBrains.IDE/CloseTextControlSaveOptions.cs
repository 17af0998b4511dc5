// Stand-in for the platform's choice of saving when a text control is closed.

namespace JetBrains.IDE
{
  public enum CloseTextControlSaveOptions
  {
    /// <summary>The user is asked whether to save changes.</summary>
    PROMPT_SAVE
  }
}
