// Stand-in for the platform's event of a build session: its kind, message, sender and time.
using System;
using JetBrains.Annotations;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [Serializable]
  public class SolBuildEvent
  {
    private readonly IBuildEventMessageHolder myMessageHolder;

    public SolBuildEvent(SolBuildEventKind kind, [NotNull] IBuildEventMessageHolder messageHolder, string senderName,
      DateTime timestamp = default, string helpKeyword = null)
    {
      Kind = kind;
      myMessageHolder = messageHolder;
      SenderName = senderName;
      TimeStamp = timestamp;
      HelpKeyword = helpKeyword;
    }

    public SolBuildEventKind Kind { get; }

    public string Message => myMessageHolder.Message;

    public string SenderName { get; }

    public DateTime TimeStamp { get; }

    public string HelpKeyword { get; }

    public SolBuildEventImportance Importance { get; set; } = SolBuildEventImportance.High;

    /// <summary>The target framework the event's project was built for; null or empty when none.</summary>
    public string TargetFramework { get; protected set; }
  }
}
