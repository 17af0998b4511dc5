// Stand-in for the platform's builders of the IDE's UI models: a grid's elements added, a control in a scrolling panel, a
// border or a dialog, a dialog's buttons and help topic, a rich text's label.
using System;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI.Extensions
{
  public static class BeControlsEx
  {
    public static BeGrid AddElement(this BeGrid grid, BeControl control, BeSizingType sizing)
    {
      grid.Elements.Add((control, sizing));
      return grid;
    }

    public static BeGrid AddElements(this BeGrid grid, params (BeControl, BeSizingType)[] elements)
    {
      foreach (var (control, sizing) in elements)
        grid.AddElement(control, sizing);
      return grid;
    }

    public static BeScrollablePanel InScrollablePanel(this BeControl control, BeControlSize size, BeScrollbarPolicy policy) =>
      new BeScrollablePanel(control, policy, size);

    public static BeBorder InBorder(this BeControl control, BeShowBorders showBorders) => new BeBorder(control, showBorders);

    /// <summary>The control as a dialog's content: its title, id (kept with its layout), modality, size, scroll bars, the
    /// way its layout is kept and its caption's buttons.</summary>
    public static BeDialog InDialog(this BeControl control, string title, string id, DialogModality modality, BeControlSize size,
      BeScrollbarPolicy scrollbarPolicy, DialogLayoutPersistenceMode layoutPersistenceMode, BeDialogControlBox controlBox)
    {
      var dialog = new BeDialog(control, title, modality, controlBox, layoutPersistenceMode) {Size = size, ScrollbarPolicy = scrollbarPolicy};
      dialog.ControlId.Value = id;
      return dialog;
    }

    /// <summary>A button that runs the action and, when it closes the dialog, gives it its result; the tooltip and id are
    /// for the user and automation.</summary>
    public static BeDialog WithCustomButton(this BeDialog dialog, string text, Lifetime lifetime, Action action,
      DialogButtonAction buttonAction, string tooltip, DialogResult result, bool isDefault, string id)
    {
      dialog.Buttons.Add(new BeDialogButton(text, action, buttonAction, result, isDefault));
      return dialog;
    }

    /// <summary>The Cancel button, which runs the action (when given) and closes the dialog with Cancel.</summary>
    public static BeDialog WithCancelButton(this BeDialog dialog, Lifetime lifetime, Action action) =>
      dialog.WithCustomButton("Cancel", lifetime, action ?? (() => { }), DialogButtonAction.CloseDialog, null, DialogResult.Cancel, false, null);

    public static BeDialog WithHelpTopic(this BeDialog dialog, string helpTopicId)
    {
      dialog.HelpTopicId.Value = helpTopicId;
      return dialog;
    }

    public static BeRichText GetBeRichText(this JetBrains.UI.RichText.RichText richText) =>
      new BeRichText(new RichTextModel(richText?.Text ?? ""));
  }
}
