/*
 * Finds an assembly file by short name for the runtime's assembly resolve event. It searches this
 * tool's own directory first, then a tools directory two levels above it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace JetBrains.dotCover.DotnetDotCover
{
    internal class DotnetDotCoverAssemblyResolver
    {
        private readonly IEnumerable<string> myLookupDirs;

        public DotnetDotCoverAssemblyResolver()
        {
            var thisPath = new Uri(typeof(DotnetDotCoverProgram).Assembly.CodeBase).LocalPath;
            var thisDir = Path.GetDirectoryName(thisPath);
            var toolsDir = Path.Combine(thisDir, @"../../tools");
            myLookupDirs = new[] {thisDir, toolsDir};
        }

        public string ResolvePath(string assemblyShortName)
        {
            // Within each directory a .dll is preferred over an .exe; null means neither directory
            // has the file.
            foreach (var dir in myLookupDirs)
            {
                var libPath = Path.Combine(dir, assemblyShortName + ".dll");
                if (File.Exists(libPath))
                    return libPath;

                var exePath = Path.Combine(dir, assemblyShortName + ".exe");
                if (File.Exists(exePath))
                    return exePath;
            }
            return null;
        }
    }
}
