/*
 * Static in-memory text log for tests: Start opens a fresh buffer, Log appends formatted lines
 * while it is open, GetText returns the text so far, and Stop discards the buffer.
 */
using System;
using System.IO;
using JetBrains.Annotations;

namespace JetBrains.TestFramework.Utils
{
  [Obsolete("Do not use me PLZ")]
  public static class TestLogger
  {
    private static StringWriter myWriter;

    public static string GetText()
    {
      // Here and in Log the field is read once into a local, so a Stop in between cannot turn the
      // writer being used into null.
      StringWriter s = myWriter;
      if(s == null)
        throw new InvalidOperationException("The test logger is not running.");
      return s.ToString();
    }

    [StringFormatMethod("format")]
    public static void Log(string format, params object[] args)
    {
      StringWriter s = myWriter;
      if(s != null)
        s.WriteLine(format, args);
    }

    public static void Start()
    {
      myWriter = new StringWriter();
    }

    public static void Stop()
    {
      myWriter = null;
    }
  }
}
