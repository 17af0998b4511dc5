namespace JetBrains.Profiler.ProfilingSessions.Util
{
  /// <summary>
  /// The kinds of application that a profiling configuration starts or attaches to.
  /// </summary>
  public enum ApplicationKind
  {
    StandaloneApp,
    CoreClr,
    WcfLibrary,
    WindowsService,
    IISExpressApp,
    IISServer,
    AnyProcess,
    Attach,
    MetroApp,
    Mono,
    Unity,
    UnitTests,
    Obsolete
  }
}
