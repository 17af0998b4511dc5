// Stand-in for the product's failure of an element factory to make code of a text.
using System;

namespace JetBrains.MelbeTra.Psi
{
  public class ElementFactoryException : Exception
  {
    public ElementFactoryException(string message) : base(message)
    {
    }
  }
}
