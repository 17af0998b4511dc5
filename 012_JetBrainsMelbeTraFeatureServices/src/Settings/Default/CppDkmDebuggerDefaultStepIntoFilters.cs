/*
 * Supplies the default step filters as a default settings stream read from an XML resource
 * embedded in this assembly.
 */
using System.IO;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings.Default
{
   [ShellComponent]
   internal class CppDkmDebuggerDefaultStepIntoFilters : IHaveDefaultSettingsStream
   {
      public Stream GetDefaultSettingsStream(Lifetime lifetime) {
         var defaultOptions = Assembly.GetExecutingAssembly().GetManifestResourceStream("JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Src.Settings.Default.CppDkmDebuggerDefaultStepIntoFilters.xml");

         // Returns null when the resource is absent; when present, the stream is disposed when the
         // lifetime ends.
         if (defaultOptions != null) {
            lifetime.AddDispose(defaultOptions);
         }

         return defaultOptions;
      }

      [NotNull]
      public string Name => "Default step filters";
   }
}
