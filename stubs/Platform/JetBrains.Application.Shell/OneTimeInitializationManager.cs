// Stand-in for the platform's manager of the product's first run: when one-time initialization is allowed and needed,
// each handler runs once; a failure of the check goes to OnCheckFailed. Whether it is needed is the product's record
// of its first run, which is not kept here: the stand-in never finds it needed.
using System;
using System.Collections.Generic;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Hosting;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Shell
{
  public class OneTimeInitializationManager
  {
    private readonly IEnumerable<IOneTimeInitializationHandler> myHandlers;

    public OneTimeInitializationManager(IEnumerable<IOneTimeInitializationHandler> handlers, ProductSettingsLocation productSettingsLocation, IApplicationHost product, IProductCommandLine productCommandLine)
    {
      myHandlers = handlers;
    }

    protected virtual bool IsOneTimeInitAllowed => false;

    protected virtual bool IsInitializationNeeded(bool markAsDone) => false;

    protected virtual void OnCheckFailed(Exception exception) => throw exception;

    protected void OneTimeInitialize(Lifetime lifetime)
    {
      if (!IsOneTimeInitAllowed)
        return;
      bool needed;
      try
      {
        needed = IsInitializationNeeded(true);
      }
      catch (Exception exception)
      {
        OnCheckFailed(exception);
        return;
      }
      if (needed)
        foreach (var handler in myHandlers)
          handler.OneTimeInitialize(lifetime);
    }
  }
}
