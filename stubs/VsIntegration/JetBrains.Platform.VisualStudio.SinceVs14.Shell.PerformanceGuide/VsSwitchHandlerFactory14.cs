// Stand-in for the IDE integration's maker of the performance guide's switches of Visual Studio's settings (Visual
// Studio 2015): a switch of a setting of Visual Studio to the option that the guide recommends, told with the texts of
// its options; the switching itself is the host's.
using System;
using JetBrains.Application;
using JetBrains.Application.PerformanceGuide;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell.PerformanceGuide;

namespace JetBrains.Platform.VisualStudio.SinceVs14.Shell.PerformanceGuide
{
  [ShellComponent]
  public class VsSwitchHandlerFactory14 : VsSwitchHandlerFactory
  {
    public IPerformanceSwitchHandler CreateHandler(string id, string info, string name, string vsPropertyName, int option,
      Func<int, string> optionsToString, bool vsShowRelaunchPromp) =>
      new VsOptionSwitchHandler(id, info, name, vsPropertyName, option, optionsToString, vsShowRelaunchPromp);

    public sealed class VsOptionSwitchHandler : IPerformanceSwitchHandler
    {
      private readonly Func<int, string> myOptionsToString;

      public VsOptionSwitchHandler(string id, string info, string name, string vsPropertyName, int option,
        Func<int, string> optionsToString, bool showRelaunchPrompt)
      {
        Id = id;
        Info = info;
        Name = name;
        VsPropertyName = vsPropertyName;
        Option = option;
        myOptionsToString = optionsToString;
        ShowRelaunchPrompt = showRelaunchPrompt;
      }

      public string Id { get; }
      public string Info { get; }
      public string Name { get; }

      /// <summary>The name of Visual Studio's setting.</summary>
      public string VsPropertyName { get; }

      /// <summary>The option that the guide recommends.</summary>
      public int Option { get; }

      /// <summary>Whether Visual Studio asks to be restarted after the switch.</summary>
      public bool ShowRelaunchPrompt { get; }

      /// <summary>The text of one of the setting's options.</summary>
      public string OptionText(int option) => myOptionsToString(option);

      /// <summary>The setting's option in Visual Studio (the host's; none until it tells one).</summary>
      public int? VsValue { get; set; }

      public System.Threading.Tasks.Task<PerformanceSwitchValue> UpdateStateAsync(JetBrains.Lifetimes.Lifetime lifetime) =>
        System.Threading.Tasks.Task.FromResult(new PerformanceSwitchValue(
          VsValue == null ? PerformanceSwitchState.Unknown : VsValue == Option ? PerformanceSwitchState.Correct : PerformanceSwitchState.Incorrect,
          VsValue == null ? null : OptionText(VsValue.Value)));

      public System.Threading.Tasks.Task<PerformanceSwitchValue> SetStateAsync(JetBrains.Lifetimes.Lifetime lifetime, PerformanceSwitchState state)
      {
        if (state == PerformanceSwitchState.Correct)
          VsValue = Option;
        return UpdateStateAsync(lifetime);
      }
    }
  }
}
