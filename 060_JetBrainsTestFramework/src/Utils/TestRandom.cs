using System;
using System.Collections.Generic;
using System.Text;

namespace JetBrains.TestFramework.Utils
{
  /// <summary>
  /// Random values for tests: numbers, and strings of up to <see cref="TestLimits.StringLength"/> letters and digits
  /// (now and then none: null).
  /// </summary>
  public class TestRandom
  {
    private readonly Random myRandom = new Random();

    public int Next() => myRandom.Next();

    public string NextString()
    {
      var length = myRandom.Next(-1, TestLimits.StringLength);
      if (length < 0)
        return null;
      var builder = new StringBuilder(length);
      for (var i = 0; i < length; i++)
        builder.Append("abcdefghijklmnopqrstuvwxyz0123456789"[myRandom.Next(36)]);
      return builder.ToString();
    }

    /// <summary>
    /// So many random values of the type (booleans, numbers, strings, and their nullable forms, now and then null).
    /// </summary>
    public IEnumerable<T> GetRandomValues<T>(int count)
    {
      var values = new List<T>(count);
      for (var i = 0; i < count; i++)
        values.Add((T) NextValue(typeof(T)));
      return values;
    }

    private object NextValue(Type type)
    {
      var underlying = Nullable.GetUnderlyingType(type);
      if (underlying != null)
        return myRandom.Next(8) == 0 ? null : NextValue(underlying);
      if (type == typeof(bool))
        return myRandom.Next(2) == 1;
      if (type == typeof(int))
        return Next();
      if (type == typeof(string))
        return NextString();
      throw new NotSupportedException("No random values of " + type);
    }

    /// <summary>
    /// Runs the action <see cref="TestLimits.RandomTryIterations"/> times, each with a new random number.
    /// </summary>
    public void Repeat(Action<int> action)
    {
      for (var i = 0; i < TestLimits.RandomTryIterations; i++)
        action(Next());
    }
  }
}
