// Stand-in for the platform's range of contexts that settings are read and written in; the stand-in has the application-wide one
// and ranges over data contexts, which its store keeps in the same one layer.
using JetBrains.Application.DataContext;

namespace JetBrains.Application.Settings
{
  public sealed class ContextRange
  {
    private ContextRange()
    {
    }

    public static ContextRange ApplicationWide { get; } = new ContextRange();

    /// <summary>The range from one data context to another, e.g. a solution's.</summary>
    public static ContextRange Custom(IDataContext first, IDataContext last) => new ContextRange();

    /// <summary>The range of the data context's settings layers, e.g. a project's.</summary>
    public static ContextRange Smart(IDataContext context) => new ContextRange();

    /// <summary>The smart range of the context that the function gives.</summary>
    public static ContextRange Smart(System.Func<JetBrains.Lifetimes.Lifetime, DataContexts, IDataContext> context) => new ContextRange();
  }
}
