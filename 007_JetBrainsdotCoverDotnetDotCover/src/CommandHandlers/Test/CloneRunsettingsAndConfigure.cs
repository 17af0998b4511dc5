/*
 * Produces a temporary runsettings file configured for coverage. The user's file, or an empty
 * document when no file is given or found, gets parallelization disabled and an in-process data
 * collector entry added. The result is saved to a temp file that is deleted when the lifetime
 * ends. GetOrCreateElement walks or builds each element path under the RunSettings root that
 * ProcessXml needs. ConstantParameter supplies a fixed value wherever a parameter object is
 * expected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.dotCover.DotnetDotCover.CommandHandlers.Test
{
    internal class ConstantParameter<T> : ConsoleRunner.Backend.Parameters.IParameter<T>
    {
        public ConstantParameter(T value, string name)
        {
            Value = value;
            Name = name;
        }

        /// <summary>
        /// Always reports a value, so consumers never fall back to a default.
        /// </summary>
        public bool HasValue => true;

        public T Value { get; }

        public string Name { get; }
    }

    public static class RunSettingsConfigurator
    {
        public static string CloneRunsettingsAndConfigure(string runSettingsPath, Lifetime lifetime, string dataCollectorAqn, string dataCollectorCodebase,
                                  IDictionary<string, string> parameters)
        {
            // Clone runsettings file.
            var tempRunsettings = Path.GetTempFileName();
            // The returned path is only usable until the lifetime ends, because deletion is
            // registered here; callers must finish with the file within that lifetime.
            lifetime.AddAction(() => File.Delete(tempRunsettings));
            XDocument xdoc;
            if (!string.IsNullOrEmpty(runSettingsPath) && File.Exists(runSettingsPath))
            {
                File.Copy(runSettingsPath, tempRunsettings, true);
                xdoc = XDocument.Load(tempRunsettings);
            }
            else
            {                
                xdoc = new XDocument();
            }

            ProcessXml(xdoc, dataCollectorAqn, dataCollectorCodebase, parameters);

            xdoc.Save(tempRunsettings);
            return tempRunsettings;
        }

        private static void ProcessXml(XDocument xdoc, string aqn, string codebase, IDictionary<string, string> parameters)
        {
            var dcr = GetOrCreateElement(xdoc, @"RunSettings/RunConfiguration/DisableParallelization");
            var settings = GetOrCreateElement(xdoc, @"RunSettings/InProcDataCollectionRunSettings/InProcDataCollectors");
            dcr.SetValue("True");
            var inProcDataCollector = new XElement("InProcDataCollector");
            inProcDataCollector.Add(new XAttribute("friendlyName", "JetBrainsProfiler"));
            inProcDataCollector.Add(new XAttribute("uri", "InProcDataCollector://JetBrains/JetBrainsProfiler/1.0"));
            inProcDataCollector.Add(new XAttribute("assemblyQualifiedName", aqn));
            inProcDataCollector.Add(new XAttribute("codebase", codebase));
            var configuration = new XElement("Configuration");

            // Each parameter becomes a child element named by its key, so keys must be valid XML
            // names; for example {"Output": "a.dcvr"} yields <Output>a.dcvr</Output>.
            foreach (var (key, value) in parameters)
            {
                configuration.Add(new XElement(key, value));
            }
            inProcDataCollector.Add(configuration);

            // A new collector is appended without looking for an existing one, so a file that is
            // already configured ends up with a second entry.
            settings.Add(inProcDataCollector);
        }

        private static XElement GetOrCreateElement(XDocument xdoc, string path)
        {
            var splits = path.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
            var current = xdoc.Root;
            var rootNode = splits[0];
            // An existing document whose root is not the first path segment is rejected rather
            // than rewritten.
            if (current != null && !current.Name.LocalName.Equals(splits[0]))
            {
                throw new Exception($"Expected '{rootNode}'as root runsettings node, but got {current.Name.LocalName}");
            }
            if (current == null)
            {
                current = new XElement(rootNode);
                xdoc.Add(current);
            }

            // Each later segment reuses the first matching child or appends a new one. On an empty
            // document, the first call builds RunSettings/RunConfiguration/DisableParallelization.
            // The second call reuses RunSettings and adds
            // InProcDataCollectionRunSettings/InProcDataCollectors beneath it.
            for (var i = 1; i < splits.Length; i++)
            {
                var split = splits[i];
                var element = current.Element(XName.Get(split));
                if (element == null)
                {
                    element = new XElement(split);
                    current.Add(element);
                    current = element;
                }
                else
                {
                    current = element;
                }
            }

            return current;
        }
    }
}
