/*
 * Rd model through which the two sides share the IntelliSense state of a text control. It carries
 * whether MelbeTra completion, parameter info or lookup is available or shown, and whether a
 * hotspot session is active. It also carries whether a non-interruptable Visual Studio completion
 * or parameter info is active, the current lookup item, and gray completion visibility and
 * dismissal. An instance is stored in a property bag under PropertyBagId.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework.Reflection;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Features.IntelliSense
{
  [RdModel]
  public sealed class VsIntellisenseTextControlTransport : RdReflectionBindableBase
  {
    /// <summary>
    /// Each property is created with a name string equal to its field name; keep the two matching
    /// when renaming a field.
    /// </summary>
    [NotNull] public readonly RdReflectProperty<bool> IsMelbeTraCompletionAvailable = new RdReflectProperty<bool>("IsMelbeTraCompletionAvailable");
    [NotNull] public readonly RdReflectProperty<bool> IsMelbeTraParameterInfoAvailable = new RdReflectProperty<bool>("IsMelbeTraParameterInfoAvailable");
    [NotNull] public readonly RdReflectProperty<bool> IsMelbeTraLookupShown = new RdReflectProperty<bool>("IsMelbeTraLookupShown");
    [NotNull] public readonly RdReflectProperty<bool> IsHotspotSessionActive = new RdReflectProperty<bool>("IsHotspotSessionActive");
    /// <summary>
    /// The item's Prefix and Suffix are ranges counted from the start of Text; for example, with
    /// Text of length 8, a range of (0, 2) covers its first two characters.
    /// </summary>
    [NotNull] public readonly RdReflectProperty<LookupItemDescriptor> CurrentMelbeTraLookupItem = new RdReflectProperty<LookupItemDescriptor>("CurrentMelbeTraLookupItem");

    [NotNull] public readonly RdReflectProperty<bool> DismissVsGrayCodeCompletions =
      new RdReflectProperty<bool>("DismissVsGrayCodeCompletions");

    /// <summary>
    /// This is a signal rather than a property: it holds no value, and firing it only asks the
    /// receiving side to hide the lookup.
    /// </summary>
    [NotNull] public readonly RdReflectSimpleSignal HideMelbeTraLookup = new RdReflectSimpleSignal("HideMelbeTraLookup");

    [NotNull] public readonly RdReflectProperty<bool> IsNonInterruptableVsCompletionActive =
      new RdReflectProperty<bool>("IsNonInterruptableVsCompletionActive");

    [NotNull] public readonly RdReflectProperty<bool> IsNonInterruptableVsParameterInfoActive =
      new RdReflectProperty<bool>("IsNonInterruptableVsParameterInfoActive");

    [NotNull] public readonly RdReflectProperty<bool> IsVsGrayCodeCompletionsVisible =
      new RdReflectProperty<bool>("IsVsGrayCodeCompletionsVisible");

    /// <param name="Text">A RD-mapped string</param>
    /// <param name="Prefix">Prefix text range relative to Text's zero</param>
    /// <param name="Suffix">Suffix text range relative to Text's zero</param>
    public record LookupItemDescriptor([NotNull] string Text, TextRange Prefix, TextRange Suffix);

    /// <summary>Imported to PropertyBag to avoid marshalling issues while using multiple IProtocol's in the same AppDomain.</summary>
    public static readonly PropertyId<VsIntellisenseTextControlTransport> PropertyBagId = PropertyId.Create<VsIntellisenseTextControlTransport>(nameof(VsIntellisenseTextControlTransport));
  }
}
