// Stand-in for the IDE's notification that suggests a feature: its texts, help topic and icon, what accepting it does, and
// its lifetime, which ends when it is accepted or hidden.
using System;
using JetBrains.Lifetimes;
using JetBrains.UI.Icons;

namespace JetBrains.IDE.FeatureSuggestion
{
  public class FeatureSuggestionNotification : IFeatureSuggestion
  {
    private readonly LifetimeDefinition myDefinition;
    private readonly Action myOnAccept;

    public FeatureSuggestionNotification(Lifetime lifetime, Action onAccept)
    {
      myDefinition = Lifetime.Define(lifetime);
      myOnAccept = onAccept;
    }

    public Lifetime Lifetime => myDefinition.Lifetime;

    public string ShortDescription { get; set; }

    public string SuggestionMessage { get; set; }

    public string HelpTopicId { get; set; }

    public IconId IconId { get; set; }

    public string AcceptText { get; set; }

    /// <summary>Does what accepting it does, and ends it.</summary>
    public void Accept()
    {
      myOnAccept?.Invoke();
      myDefinition.Terminate();
    }

    public void Cancel() => myDefinition.Terminate();
  }
}
