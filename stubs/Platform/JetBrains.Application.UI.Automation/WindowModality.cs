// Stand-in for the platform's modality of a window that a view owner shows.

namespace JetBrains.Application.UI.Automation
{
  public enum WindowModality
  {
    TaskModal,

    /// <summary>Modal, owned by the main window.</summary>
    FixedToMainWindow,

    Modal,

    /// <summary>Not modal: the rest of the IDE stays usable.</summary>
    None,

    /// <summary>Modal to the whole application.</summary>
    Application
  }
}
