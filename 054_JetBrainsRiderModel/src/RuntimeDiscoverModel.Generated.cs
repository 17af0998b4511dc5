/*
 * Sets up the top-level runtime lookup model as a shell component holding two reactive properties.
 * One property's value is a SystemRuntimesDiscoverEvent and the other's is a
 * RuntimeFromPathDiscoverEvent. The public constructor creates both properties, registers
 * serializers for every data type they can carry, then binds the model to the protocol. Init binds
 * each property under its own name, and Identify passes identities down to both.
 */
using System;
using JetBrains.Util.PersistentMap;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.Annotations;
using JetBrains.Application;



namespace JetBrains.Rider.Model
{
  [ShellComponent]
  public class RuntimeDiscoverModel : RdBindableBase
  {
    [NotNull] private readonly RdProperty<SystemRuntimesDiscoverEvent>  _systemRuntimes;
    [NotNull] public IRdProperty<SystemRuntimesDiscoverEvent>  SystemRuntimes { get {return _systemRuntimes;} }
    
    [NotNull] private readonly RdProperty<RuntimeFromPathDiscoverEvent>  _runtimeFromPath;
    [NotNull] public IRdProperty<RuntimeFromPathDiscoverEvent>  RuntimeFromPath { get {return _runtimeFromPath;} }
    
    /// <summary>
    /// This constructor is private, so only the public constructor below supplies the two
    /// properties and callers cannot pass in others.
    /// </summary>
    private RuntimeDiscoverModel(
  [NotNull] RdProperty<SystemRuntimesDiscoverEvent> systemRuntimes, 
  [NotNull] RdProperty<RuntimeFromPathDiscoverEvent> runtimeFromPath
  )
    {
      if (systemRuntimes == null) throw new System.ArgumentNullException("systemRuntimes");
      if (runtimeFromPath == null) throw new System.ArgumentNullException("runtimeFromPath");
      
      _systemRuntimes = systemRuntimes;
      _runtimeFromPath = runtimeFromPath;
    }
    
    protected override void Init(Lifetime lifetime)
    {
      // The string given here is the name each property is bound under inside this model.
      _systemRuntimes.Bind(lifetime, this, "systemRuntimes");
      _runtimeFromPath.Bind(lifetime, this, "runtimeFromPath");
    }
    
    public override void Identify(IIdentities ids)
    {
      _systemRuntimes.Identify(ids);
      _runtimeFromPath.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("RuntimeDiscoverModel (");
      using(printer.IndentCookie())
      {
        printer.Print("systemRuntimes = "); _systemRuntimes.PrintEx(printer); printer.Println();
        printer.Print("runtimeFromPath = "); _runtimeFromPath.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    #region Serializer
    
    private void Register(ISerializers serializers)
    {
      // Registers the enum and each of the seven data classes defined alongside this model, each
      // with its static Read/Write pair.
      serializers.RegisterEnum<RuntimeType>();
      serializers.Register(Toolset.Read, Toolset.Write);
      serializers.Register(RuntimeInfo.Read, RuntimeInfo.Write);
      serializers.Register(RuntimeDiscoverArgs.Read, RuntimeDiscoverArgs.Write);
      serializers.Register(DiscoverRuntimeResult.Read, DiscoverRuntimeResult.Write);
      serializers.Register(DiscoverRuntimesResult.Read, DiscoverRuntimesResult.Write);
      serializers.Register(SystemRuntimesDiscoverEvent.Read, SystemRuntimesDiscoverEvent.Write);
      serializers.Register(RuntimeFromPathDiscoverEvent.Read, RuntimeFromPathDiscoverEvent.Write);
    }
    
    #endregion
    
    /// <summary>
    /// Each property is wrapped by RdReactiveEx.Static with a fixed number before the private
    /// constructor stores it.
    /// </summary>
    public RuntimeDiscoverModel(Lifetime lifetime, IProtocol protocol) : this(
  RdReactiveEx.Static(new RdProperty<SystemRuntimesDiscoverEvent>(), 1060), 
  RdReactiveEx.Static(new RdProperty<RuntimeFromPathDiscoverEvent>(), 1061)
  )
    {
      // Serializers are registered before Bind, so they are already in place when binding starts.
      // The model then binds under its runtime type name, which is RuntimeDiscoverModel unless a
      // subclass is used.
      Register(protocol.Serializers);
      
      Bind(lifetime, protocol, GetType().Name);
    }
  }
}
