/*
 * Shell-level component that keeps a reactive map from integer ids to RdBackgroundTask objects,
 * bound into a protocol under this class's type name. The public constructor builds the map
 * through RdReactiveEx.Static with a fixed id argument. It then registers the RdBackgroundTask
 * serializers with the protocol and binds itself, so a host is live once constructed. Init binds
 * the map as tasks, and Identify assigns its id.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using System;


namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p>Class is responsible for tracking background tasks</p>
  /// </summary>
  [ShellComponent]
  public class RdBackgroundTaskHost : RdBindableBase
  {
      //fields
      [NotNull] private readonly RdMap<Int32, RdBackgroundTask> _tasks;
      [NotNull]
      public IViewableMap<Int32, RdBackgroundTask> Tasks  {
        get {
          return this._tasks;
        }
      }
      
      //publicct
      private RdBackgroundTaskHost([NotNull] RdMap<Int32, RdBackgroundTask> tasks
      ) {
        // Reached only from the public constructor below, which always passes a freshly created
        // map.
        if (tasks == null) throw new ArgumentNullException("tasks");
        _tasks = tasks;
      }
      protected override void Init(Lifetime lifetime)
      {
        _tasks.Bind(lifetime, this, "tasks");
      }
      
      //identify
      public override void Identify(IIdentities ids)
      {
        _tasks.Identify(ids);
      }
      
      //serializer registration
      
      private void Register(ISerializers serializers)
      {
        serializers.Register(RdBackgroundTask.Read, RdBackgroundTask.Write);
      }
      
      //pretty print
      public override void Print(PrettyPrinter printer)
      {
        printer.Println("RdBackgroundTaskHost (");
        using (printer.IndentCookie())
        {
          printer.Print("tasks = "); _tasks.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      //~constructor
      public RdBackgroundTaskHost(Lifetime lifetime, IProtocol protocol) : this(RdReactiveEx.Static<RdMap<Int32,RdBackgroundTask>>(new RdMap<Int32,RdBackgroundTask>(), 1040)) {
        // Registration runs before Bind, so RdBackgroundTask values can be read and written from
        // the moment the map is bound.
        Register(protocol.Serializers);
        Bind(lifetime, protocol, this.GetType().Name);
      }
  }
}
