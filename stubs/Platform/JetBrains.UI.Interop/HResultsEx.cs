// Stand-in for the platform's helpers of Windows result codes (HRESULT): negative codes are failures.
using System;
using JetBrains.Interop.WinApi;

namespace JetBrains.UI.Interop
{
  public static class HResultsEx
  {
    public static bool Failed(this HResults hr) => (int) hr < 0;

    public static bool Succeeded(this HResults hr) => (int) hr >= 0;

    /// <summary>Throws when the code is a failure.</summary>
    public static void AssertSucceeded(this int hr) => HResults.AssertSucceeded(hr, "The call failed");

    extension(HResults)
    {
      /// <summary>Throws with the message when the code is a failure.</summary>
      public static void AssertSucceeded(int hr, string message)
      {
        if (hr < 0)
          throw new InvalidOperationException($"{message} (HRESULT 0x{hr:X8})");
      }
    }
  }
}
