// Stand-in for the refactoring engine's view model of a text to edit (the engine is not rebuilt): its description, the
// text it starts with and the text now, the completion list the engine offers for it and the result of validating it.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.Refactorings
{
  public class RdEditableTextViewModel
  {
    public RdEditableTextViewModel(string description, string initialText)
    {
      Description = description;
      InitialText = initialText;
      Text = new ViewableProperty<string>(initialText);
    }

    public string Description { get; }

    public string InitialText { get; }

    public IViewableProperty<string> Text { get; }

    public IViewableProperty<RdCompletionList> CompletionList { get; } = new ViewableProperty<RdCompletionList>(new RdCompletionList());

    public IViewableProperty<ValidationResult> ValidationResult { get; } =
      new ViewableProperty<ValidationResult>(new ValidationResult(ValidationStates.validationPassed, null));
  }
}
