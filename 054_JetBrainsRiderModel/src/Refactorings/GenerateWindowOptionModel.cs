using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// An option of the generate window, shown with its label (such as GenerateWindowTextOptionModel); each
  /// kind travels as its own class through the registry.
  /// </summary>
  public abstract class GenerateWindowOptionModel : RdBindableBase
  {
    protected GenerateWindowOptionModel([JetBrains.Annotations.NotNull] string label)
    {
      if (label == null) throw new ArgumentNullException("label");
      Label = label;
    }

    [JetBrains.Annotations.NotNull] public string Label { get; private set; }

    public static CtxReadDelegate<GenerateWindowOptionModel> Read = Polymorphic<GenerateWindowOptionModel>.Read;

    public static CtxWriteDelegate<GenerateWindowOptionModel> Write = Polymorphic<GenerateWindowOptionModel>.Write;
  }
}
