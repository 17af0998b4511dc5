// Stand-in for the platform's mark of a method's reentrancy guard contract (only read by code inspections).
using System;

namespace JetBrains.Threading
{
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
  public sealed class GuardAttribute : Attribute
  {
    public GuardAttribute(Rgc contract)
    {
      Contract = contract;
    }

    public Rgc Contract { get; }
  }
}
