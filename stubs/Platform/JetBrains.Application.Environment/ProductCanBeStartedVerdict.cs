// Stand-in for the platform's verdict of a voter on whether the product may start: yes, or a lasting no with its reason.
namespace JetBrains.Application.Environment
{
  public sealed class ProductCanBeStartedVerdict
  {
    private ProductCanBeStartedVerdict(string reason)
    {
      Reason = reason;
    }

    /// <summary>Null when the product may start.</summary>
    public string Reason { get; }

    public static ProductCanBeStartedVerdict Affirmative() => new ProductCanBeStartedVerdict(null);

    /// <summary>The product may not run, for good; it ends without an error.</summary>
    public static ProductCanBeStartedVerdict NegativePermanentGraceful(string reason) => new ProductCanBeStartedVerdict(reason);
  }
}
