// Stand-in for the platform's synchronous call of the gutter marks' transport: one side answers it with its handler,
// the other calls it.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.DocumentMarkup.GutterMarksTransport
{
  public class GutterMarksCall<TRequest, TResponse>
  {
    private Func<Lifetime, TRequest, TResponse> myHandler;

    public void SetSync(Func<Lifetime, TRequest, TResponse> handler) => myHandler = handler;

    /// <summary>The handler's answer; throws when none is set.</summary>
    public TResponse Sync(Lifetime lifetime, TRequest request) =>
      (myHandler ?? throw new InvalidOperationException("No handler answers the gutter marks' call")).Invoke(lifetime, request);
  }
}
