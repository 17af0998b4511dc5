using System;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Zones
{
  [ZoneActivator((Instantiation)16)]
  public class RoslynSourceGeneratorsAwareZoneActivator : IActivateDynamic<IRoslynSourceGeneratorsAwareZone>
  {
    private readonly SinceVs14.Zones.RoslynAwareZoneActivator14 myRoslynZoneActivator;
    private readonly ILogger myLogger;

    public RoslynSourceGeneratorsAwareZoneActivator(
      SinceVs14.Zones.RoslynAwareZoneActivator14 roslynZoneActivator,
      ILogger logger
    )
    {
      myRoslynZoneActivator = roslynZoneActivator;
      myLogger = logger;
    }

    bool IActivateDynamic<IRoslynSourceGeneratorsAwareZone>.ActivatorEnabled()
    {
      // The same handler also wraps the assembly resolve callback, so failures there are reported
      // at the same level.
      var onError = GlobalDefines.IsDevelopmentBuild
        ? OnError.Error(myLogger)
        : OnError.Warn(myLogger);

      var enabled = onError.Catch(() =>
      {
        if (!myRoslynZoneActivator.IsRoslynInstalled())
        {
          return false;
        }

        var assembly = myRoslynZoneActivator.TryGetRoslynAssembly();
        if (assembly == null)
        {
          return false;
        }

        if (assembly.GetName().Version == new Version(42, 42, 42, 42))
        {
          myLogger.Verbose($"{StringUtil.QuoteIfNeeded(assembly.FullName)} is a Jet repack.");
          return false;
        }

        // Lifetime.Using ends the lifetime when the lambda returns, so the resolve handler is
        // detached on every return path.
        return Lifetime.Using(lifetime =>
        {
          // The handler is attached only during the type and method lookups, so dependencies they
          // need are loaded into the reflection-only context.
          lifetime.Bracket(
            () => AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += TryGetReflectionOnlyAssembly,
            () => AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= TryGetReflectionOnlyAssembly);

          var projectType = assembly.GetType("Microsoft.CodeAnalysis.Project");
          if (projectType == null)
          {
            myLogger.Verbose($"{StringUtil.QuoteIfNeeded(assembly.FullName)} does not conatain Microsoft.CodeAnalysis.Project type.");
            return false;
          }

          var getSourceGeneratedDocumentsAsync = projectType.GetMethod("GetSourceGeneratedDocumentsAsync", BindingFlags.Instance | BindingFlags.Public);
          if (getSourceGeneratedDocumentsAsync != null)
          {
            return true;
          }

          // The non-public method is looked for only when the public one is missing.
          var legacyGetCompilationWithGeneratedDocumentsAsync = projectType.GetMethod("GetGeneratorDriverRunResultAsync", BindingFlags.Instance | BindingFlags.NonPublic);
          if (legacyGetCompilationWithGeneratedDocumentsAsync != null)
          {
            return true;
          }

          return false;
        });
      });

      myLogger.Verbose($"{nameof(IRoslynSourceGeneratorsAwareZone)} enabled? {enabled}");
      return enabled;

      Assembly TryGetReflectionOnlyAssembly(object t, ResolveEventArgs args)
      {
        return onError.Catch(() =>
        {
          // ApplyPolicy applies binding policy to the requested name before the reflection-only
          // load.
          return Assembly.ReflectionOnlyLoad(AppDomain.CurrentDomain.ApplyPolicy(args.Name));
        });
      }
    }
  }
}
