/*
 * Holds the state of highlighter registration in two reactive properties, a ready flag and the
 * current registry value, bound to an rd protocol. The protocol constructor first registers the
 * serializers for every type this model can carry, including both registry subtypes, and only then
 * binds. This order matters because the registry property reads its value through the polymorphic
 * reader, which looks up the concrete type among the registered serializers. After binding, Init
 * attaches each property to this model under its own name, and Identify gives each property its
 * id.
 */
using System;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Rider.Model.HighlighterRegistration;
using JetBrains.Util;

namespace JetBrains.Rider.Model.HighlighterRegistration
{
  /// <summary>
  ///<p>Backend -> Frontend
  ///Synchonize registration attributes while solution's loading stage</p>
  ///</summary>
  [ShellComponent]
  public class HighlighterRegistrationHostModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Backing field of BackendReady; the constructor sets OptimizeNested on it.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<bool> _BackendReady;
    /// <summary>
    /// Holds an AbstractRegistryModel, so the value sent may be any registered subtype, such as
    /// CachedRegistryModel.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<AbstractRegistryModel> _Registry;
    
    /// <summary>
    /// <p>Backend is ready for gathering coloring settings info</p>
    /// </summary>
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdProperty<bool> BackendReady { get { return _BackendReady; } }
    /// <summary>
    /// Exposed as the interface only; the RdProperty instance stays private.
    /// </summary>
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdProperty<AbstractRegistryModel> Registry { get { return _Registry; } }
    
    /// <summary>
    /// Throws ArgumentNullException if either property is null. OptimizeNested is set on the bool
    /// property only, not on the registry property.
    /// </summary>
    public HighlighterRegistrationHostModel([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<bool> backendReady, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<AbstractRegistryModel> registry)
    {
      if (backendReady == null) throw new System.ArgumentNullException("backendReady");
      if (registry == null) throw new System.ArgumentNullException("registry");
      
      _BackendReady = backendReady;
      _Registry = registry;
      backendReady.OptimizeNested = true;
    }
    /// <summary>
    /// Registers readers and writers for every type in this model's namespace that can appear in
    /// its values: enums through RegisterEnum, other types through their Read and Write pairs.
    /// </summary>
    private void Register(JetBrains.Platform.RdFramework.ISerializers serializers)
    {
      serializers.RegisterEnum<JetBrains.Rider.Model.HighlighterRegistration.IdeaEffectType>();
      serializers.RegisterEnum<JetBrains.Rider.Model.HighlighterRegistration.RiderDisplayPriority>();
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.IdeaTextAttributes.Read, JetBrains.Rider.Model.HighlighterRegistration.IdeaTextAttributes.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.IdeaTextAttributesKey.Read, JetBrains.Rider.Model.HighlighterRegistration.IdeaTextAttributesKey.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.HighlighterRegistration.MelbeTraSeverity>();
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.IdeaHighlightInfoType.Read, JetBrains.Rider.Model.HighlighterRegistration.IdeaHighlightInfoType.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.RiderHighlighterProperties.Read, JetBrains.Rider.Model.HighlighterRegistration.RiderHighlighterProperties.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.RiderHighlighterRegistrationPack.Read, JetBrains.Rider.Model.HighlighterRegistration.RiderHighlighterRegistrationPack.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.HighlighterRegistration.RiderKnownColorsSchemeModels>();
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.RiderColorsSchemeEntry.Read, JetBrains.Rider.Model.HighlighterRegistration.RiderColorsSchemeEntry.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.RiderColorsSchemeModel.Read, JetBrains.Rider.Model.HighlighterRegistration.RiderColorsSchemeModel.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.HighlighterData.Read, JetBrains.Rider.Model.HighlighterRegistration.HighlighterData.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.RiderColorSettingsPageModel.Read, JetBrains.Rider.Model.HighlighterRegistration.RiderColorSettingsPageModel.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.MyList.Read, JetBrains.Rider.Model.HighlighterRegistration.MyList.Write);
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.DefaultRegistryModel.Read, JetBrains.Rider.Model.HighlighterRegistration.DefaultRegistryModel.Write);
      // This registration is what lets the polymorphic Registry property read a
      // CachedRegistryModel sent by the other side.
      serializers.Register(JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel.Read, JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel.Write);
    }
    
    /// <summary>
    /// Each property is built with its value serializers, then wrapped with RdReactiveEx.Static and
    /// a fixed number before it reaches the main constructor.
    /// </summary>
    public HighlighterRegistrationHostModel(JetBrains.Lifetimes.Lifetime lifetime, JetBrains.Platform.RdFramework.IProtocol protocol) : this(
      JetBrains.Platform.RdFramework.Base.RdReactiveEx.Static<JetBrains.Platform.RdFramework.Impl.RdProperty<bool>>(new JetBrains.Platform.RdFramework.Impl.RdProperty<bool>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool), 1010),
      JetBrains.Platform.RdFramework.Base.RdReactiveEx.Static<JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel>>(new JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel>(JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel.Read, JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel.Write), 1011)
    )
    {
      // Must run before Bind: once bound, incoming registry values are decoded through these
      // registrations.
      Register(protocol.Serializers);
      
      // The model binds under its runtime type name, so a subclass would bind under a different
      // name.
      Bind(lifetime, protocol, GetType().Name);
    }
    
    /// <summary>
    /// Binds each property under the name the other side uses for it; renaming either string breaks
    /// the link.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      _BackendReady.BindEx(lifetime, this, "backendReady");
      _Registry.BindEx(lifetime, this, "registry");
    }
    /// <summary>
    /// Gives both properties their ids, in the same order as Init.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      _BackendReady.IdentifyEx(ids);
      _Registry.IdentifyEx(ids);
    }
    
    
    /// <summary>
    /// Prints the name, then each property on its own indented line, and closes with a bracket.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("HighlighterRegistrationHostModel (");
      using (printer.IndentCookie())
      {
        printer.Print("backendReady = ");
        _BackendReady.PrintEx(printer);
        printer.Println();
        printer.Print("registry = ");
        _Registry.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Runs the same Print through a single-line printer, so the text matches Print without line
    /// breaks.
    /// </summary>
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    
    
    }
}
