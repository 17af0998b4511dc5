// Stand-in for the platform's component of the application's culture.
using JetBrains.DataFlow;

namespace JetBrains.Application.I18n
{
  public sealed class CultureContextComponent
  {
    public static readonly CultureContextComponent Instance = new CultureContextComponent();

    /// <summary>Fires each change of the culture.</summary>
    public Signal<CultureChange> Change { get; } = new Signal<CultureChange>();

    /// <summary>A change of the culture: the new one, if any.</summary>
    public sealed class CultureChange
    {
      public CultureChange(CultureContext newContext)
      {
        New = newContext;
      }

      public bool HasNew => New != null;

      public CultureContext New { get; }
    }
  }
}
