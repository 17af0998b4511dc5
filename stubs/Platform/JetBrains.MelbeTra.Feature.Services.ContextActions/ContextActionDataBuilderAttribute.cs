// Stand-in for the language engine's mark of a builder of context actions' data (an engine, not rebuilt): the type of
// the data that it builds, which the context actions of that data take.
using System;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ContextActionDataBuilderAttribute : Attribute
  {
    public ContextActionDataBuilderAttribute(Type dataProviderType)
    {
      DataProviderType = dataProviderType;
    }

    public Type DataProviderType { get; }
  }
}
