// Stand-in for the platform's descriptor of a value that is made when it is first asked for.
using System;
using System.Collections.Generic;
using JetBrains.Application.Threading;

namespace JetBrains.Application.Components
{
  public sealed class OnDemandDescriptor : IValueDescriptor
  {
    private readonly Lazy<object> myValue;

    /// <summary>The value is made by the function the first time it is asked for, once.</summary>
    public OnDemandDescriptor(IList<IValueRegistration> registrations, Func<object> create, IThreading threading)
    {
      Registrations = registrations;
      myValue = new Lazy<object>(create);
    }

    public IList<IValueRegistration> Registrations { get; }

    public object GetValue() => myValue.Value;
  }
}
