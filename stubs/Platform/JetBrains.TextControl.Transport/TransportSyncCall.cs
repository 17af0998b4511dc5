// Stand-in for the platform's call that the IDE's side of a text control's transport makes and waits for: the handler
// advised last answers it while its lifetime lasts.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.Transport
{
  public class TransportSyncCall<TRequest>
  {
    private Func<TRequest, object> myHandler;

    /// <summary>Answers the calls with the handler while the lifetime lasts; calls of the same reuse key may share
    /// the IDE's transaction (the stand-in keeps none).</summary>
    public void Advise(Lifetime lifetime, object transactionReuseKey, Func<TRequest, object> handler)
    {
      myHandler = handler;
      lifetime.OnTermination(() =>
      {
        if (myHandler == handler)
          myHandler = null;
      });
    }

    /// <summary>The handler's answer; throws when none is advised.</summary>
    public object Call(TRequest request) =>
      (myHandler ?? throw new InvalidOperationException("No handler answers the text control's call")).Invoke(request);
  }
}
