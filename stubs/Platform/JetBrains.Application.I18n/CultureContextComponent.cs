// Stand-in for the platform's component of the application's culture.
using JetBrains.DataFlow;

namespace JetBrains.Application.I18n
{
  public sealed class CultureContextComponent
  {
    public static readonly CultureContextComponent Instance = new CultureContextComponent();

    /// <summary>Runs the handler with the component, which is always there, for the lifetime.</summary>
    public void WhenNotNull(JetBrains.Lifetimes.Lifetime lifetime, System.Action<JetBrains.Lifetimes.Lifetime, CultureContextComponent> handler) =>
      handler(lifetime, this);

    /// <summary>The manager of the assembly's resources of that name, in the current culture.</summary>
    public JetResourceManager CreateResourceManager(string baseName, System.Reflection.Assembly assembly) =>
      new CultureContext().CreateResourceManager(baseName, assembly);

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
