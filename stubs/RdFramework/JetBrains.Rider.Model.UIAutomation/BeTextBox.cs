// Stand-in for the IDE's model of a text box (the IDE's UI, not rebuilt): its text, whether it is read-only and enabled,
// whether its parent shows its validation, its completion items, its validation and its id.
using System.Collections.Generic;
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeTextBox : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation, BeControlWithValidation
  {
    public BeTextBoxSettings Settings { get; } = new BeTextBoxSettings();

    public IViewableProperty<ValidationStyle> ValidationStyle { get; } = new ViewableProperty<ValidationStyle>(UIAutomation.ValidationStyle.Icon);

    /// <summary>The caret's offset in the text.</summary>
    public IViewableProperty<int> Caret { get; } = new ViewableProperty<int>(0);

    public IViewableProperty<int> SelectionLength { get; } = new ViewableProperty<int>(0);

    /// <summary>Fired to have the text validated again.</summary>
    public JetBrains.DataFlow.ISimpleSignal Revalidate { get; } = new JetBrains.DataFlow.SimpleSignal("BeTextBox.Revalidate");

    public IViewableProperty<string> Text { get; } = new ViewableProperty<string>(string.Empty);

    public IViewableProperty<bool> Readonly { get; } = new ViewableProperty<bool>(false);

    public IViewableProperty<bool> Enabled { get; } = new ViewableProperty<bool>(true);

    public IOptProperty<bool> HandledByParent { get; } = new OptProperty<bool>();

    public IViewableProperty<List<BeCompletionItem>> CompletionItems { get; } = new ViewableProperty<List<BeCompletionItem>>(new List<BeCompletionItem>());

    public IOptProperty<ValidationResult> ValidationResult { get; } = new OptProperty<ValidationResult>();

    public IOptProperty<string> ControlId { get; } = new OptProperty<string>();
  }
}
