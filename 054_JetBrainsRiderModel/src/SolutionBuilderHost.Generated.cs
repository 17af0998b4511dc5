/*
 * Exposes two bindable properties for the solution builder: a boolean readiness flag and the
 * current BuildSession. Init binds both under their names and Identify assigns them ids. Read and
 * Write stream the flag before the session, matching the constructor's argument order.
 */
namespace JetBrains.Rider.Model {
  using System;
  using JetBrains.Annotations;
  using JetBrains.DataFlow;
  using JetBrains.Platform.RdFramework;
  using JetBrains.Platform.RdFramework.Base;
  using JetBrains.Platform.RdFramework.Impl;
  using JetBrains.Platform.RdFramework.Util;
  using JetBrains.Platform.RdFramework.Tasks;
  using JetBrains.Util;
  using JetBrains.Util.PersistentMap;
  
  /// <summary>
  /// A bindable model whose properties are only live after Init has run with a lifetime.
  /// </summary>
  public class SolutionBuilderHost : RdBindableBase {
    internal SolutionBuilderHost([NotNull] RdProperty<Boolean> isReady, [NotNull] RdProperty<BuildSession> buildSession) {
      if (isReady == null) throw new ArgumentNullException("isReady");
      if (buildSession == null) throw new ArgumentNullException("buildSession");
      _isReady = isReady;
      _buildSession = buildSession;
    }
    /// <summary>
    /// Only the boolean property is created with OptimizeNested set to true; the build-session
    /// property keeps that setting's default.
    /// </summary>
    public SolutionBuilderHost() : 
        this(
            new RdProperty<Boolean>() {OptimizeNested = true},
            new RdProperty<BuildSession>()
        ) {}
    [NotNull] private readonly RdProperty<Boolean> _isReady;
    [NotNull] private readonly RdProperty<BuildSession> _buildSession;
    //readonly properties
    [NotNull]
    public IRdProperty<Boolean> IsReady {get {return _isReady;}}
    [NotNull]
    public IRdProperty<BuildSession> BuildSession {get {return _buildSession;}}
    
    /// <summary>
    /// Binds both properties to the lifetime with this model as parent. The string names given here
    /// are what each property is bound under.
    /// </summary>
    protected override void Init(Lifetime lifetime) {
      _isReady.Bind(lifetime, this, "isReady");
      _buildSession.Bind(lifetime, this, "buildSession");
    }
    
    public override void Identify(IIdentities ids) {
      _isReady.Identify(ids);
      _buildSession.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer) {
      printer.Println("SolutionBuilderHost (");
      using (printer.IndentCookie()) {
        printer.Print("isReady = "); PrintableEx.PrintEx(_isReady, printer); printer.Println();
        printer.Print("buildSession = "); PrintableEx.PrintEx(_buildSession, printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Reads isReady before buildSession, the same order Write uses. Swapping them in only one
    /// method would mismatch the stream.
    /// </summary>
    public static SolutionBuilderHost Read(SerializationCtx ctx, UnsafeReader reader) {
      RdProperty<Boolean> isReady = RdProperty<Boolean>.Read(ctx, reader);
      RdProperty<BuildSession> buildSession = RdProperty<BuildSession>.Read(ctx, reader);
      return new SolutionBuilderHost(isReady, buildSession);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SolutionBuilderHost value) {
      RdProperty<Boolean>.Write(ctx, writer, value._isReady);
      RdProperty<BuildSession>.Write(ctx, writer, value._buildSession);
    }
  }
}
