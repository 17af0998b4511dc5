namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges
{
  /// <summary>An event of the solution is added.</summary>
  public class NewSolutionEvent : IBuilderModelChange
  {
    public NewSolutionEvent(SolutionEventNodeValue value)
    {
      Value = value;
    }

    public SolutionEventNodeValue Value { get; }
  }
}
