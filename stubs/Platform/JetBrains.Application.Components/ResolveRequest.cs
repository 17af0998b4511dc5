// Stand-in for the platform's request of a value of a type from a component container.
using System;

namespace JetBrains.Application.Components
{
  public sealed class ResolveRequest
  {
    public ResolveRequest(Type typeRequest)
    {
      TypeRequest = typeRequest;
    }

    /// <summary>The type of the value asked for.</summary>
    public Type TypeRequest { get; }
  }
}
