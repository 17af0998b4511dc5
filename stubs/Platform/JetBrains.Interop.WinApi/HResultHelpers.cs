// Stand-in for the platform's helpers of Windows result codes (HRESULT) as integers: negative codes are failures.
using System;

namespace JetBrains.Interop.WinApi
{
  public static class HResultHelpers
  {
    public static bool FAILED(this int hr) => hr < 0;

    public static bool SUCCEEDED(this int hr) => hr >= 0;

    /// <summary>Throws when the code is a failure.</summary>
    public static void Assert(int hr) => Assert(hr, "The call failed");

    /// <summary>Throws with the message when the code is a failure.</summary>
    public static void Assert(int hr, string message)
    {
      if (hr < 0)
        throw new InvalidOperationException($"{message} (HRESULT 0x{hr:X8})");
    }

    /// <summary>Throws with the message when the code is a failure.</summary>
    public static void AssertSucceeded(this int hr, string message) => Assert(hr, message);
  }
}
