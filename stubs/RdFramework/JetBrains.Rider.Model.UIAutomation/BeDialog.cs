// Stand-in for the IDE's model of a dialog (the IDE's UI, not rebuilt): its content, title, modality, caption buttons,
// help topic, the id and way its layout is kept, its size and scroll bars, its buttons, and its result.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeDialog : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeDialog(BeControl content, string title, DialogModality modality = DialogModality.Application,
      BeDialogControlBox controlBox = BeDialogControlBox.Full,
      DialogLayoutPersistenceMode layoutPersistenceMode = DialogLayoutPersistenceMode.None)
    {
      Content = content;
      Title = title;
      Modality = modality;
      ControlBox = controlBox;
      LayoutPersistenceMode = layoutPersistenceMode;
    }

    public BeControl Content { get; }

    public string Title { get; }

    public DialogModality Modality { get; }

    public BeDialogControlBox ControlBox { get; }

    public DialogLayoutPersistenceMode LayoutPersistenceMode { get; }

    public IViewableProperty<string> HelpTopicId { get; } = new ViewableProperty<string>();

    public IViewableProperty<string> ControlId { get; } = new ViewableProperty<string>();

    public IViewableProperty<DialogResult> Result { get; } = new ViewableProperty<DialogResult>();

    public BeControlSize Size { get; set; }

    public BeScrollbarPolicy ScrollbarPolicy { get; set; }

    public System.Collections.Generic.List<BeDialogButton> Buttons { get; } = new System.Collections.Generic.List<BeDialogButton>();
  }
}
