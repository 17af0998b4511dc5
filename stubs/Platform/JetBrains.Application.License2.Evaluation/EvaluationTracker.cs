// Stand-in for the platform's tracker of an evaluation: told each time a licensed product is used. The stand-in only
// passes the use on to whoever follows it; it counts no evaluation and grants no licence.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.License2.Evaluation
{
  [ShellComponent]
  public class EvaluationTracker
  {
    public EvaluationTracker(Lifetime lifetime)
    {
      EntityUsedSignal = new Signal<LicensedEntity>(lifetime, "EvaluationTracker.EntityUsedSignal");
    }

    /// <summary>Fired with the product each time it is used.</summary>
    public ISignal<LicensedEntity> EntityUsedSignal { get; }
  }
}
