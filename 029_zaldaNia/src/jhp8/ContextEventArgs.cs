/*
 * Wraps a qhNH context as event data, exposing the constructor's argument through the Context
 * property.
 */
using System;

namespace jhp8;

public class ContextEventArgs([Lh03] qhNH context) : EventArgs
{
  [Lh03]
  public qhNH Context => context;
}
