// Stand-in for the platform's exception that carries several exceptions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public class CompoundException : Exception
  {
    private readonly List<Exception> myExceptions = new List<Exception>();

    public CompoundException()
    {
    }

    public IList<Exception> Exceptions => myExceptions;

    public void Add(Exception exception) => myExceptions.Add(exception);

    /// <summary>The exceptions without repeats of one message and type, in their order.</summary>
    protected IList<Exception> GetDistinctExceptions() =>
      myExceptions.GroupBy(exception => exception.GetType() + ": " + exception.Message).Select(group => group.First()).ToList();

    public override string Message => myExceptions.Count + " exceptions: " + string.Join("; ", GetDistinctExceptions().Select(exception => exception.Message));
  }
}
