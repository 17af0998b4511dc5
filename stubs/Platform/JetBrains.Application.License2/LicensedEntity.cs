// Stand-in for the platform's licensing: a product that is licensed, known by its product id and the signatures its
// licences are checked against. The stand-in holds no licence and grants none: no key is made or accepted here.
using System.Collections.Generic;

namespace JetBrains.Application.License2
{
  public abstract class LicensedEntity
  {
    public abstract string ProductGuid { get; }

    public abstract IEnumerable<string> Signatures { get; }

    /// <summary>How the product may be used while it is evaluated.</summary>
    public virtual EvaluationUsageMode Mode => EvaluationUsageMode.Limited;
  }
}
