// Stand-in for the platform's component of the text editor's gutter margin: whether the margin applies here, and
// whether it is on in a settings context; the host's component tells both.
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.GutterMargin
{
  public abstract class GutterMarginComponent
  {
    protected GutterMarginComponent(Lifetime lifetime)
    {
      Lifetime = lifetime;
    }

    /// <summary>The component's lifetime.</summary>
    public Lifetime Lifetime { get; }

    public abstract bool IsApplicable();

    /// <summary>Whether the margin is on in the context, followed while the lifetime lives.</summary>
    public abstract IProperty<bool> IsEnabled(Lifetime lifetime, ContextRange contextRange);
  }
}
