/*
 * Supplies licenses to the component licensing framework from license XML, which is either
 * embedded as an assembly resource or stored as a file beside the assembly. At runtime GetLicense
 * asks FindLicense to search the requesting type's assembly, then the assemblies of the methods on
 * the current call stack, then every loaded assembly. Each assembly's parsed document, or null, is
 * cached in a static dictionary. In the other usage mode the license file is read through
 * LicenseFileReader and the resulting key is recorded in the license context. Parsed documents are
 * flattened by Serialize into a pipe-separated string of element names and texts, and "#" marks
 * XML that failed to parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

namespace qAP9
{
    /// <summary>
    /// The license provider that supplies the license for the components.
    /// </summary>
    public sealed  class thpC : LicenseProvider
    {
        /// <summary>
        /// The cache that stores the license documents found per assembly.
        /// </summary>
        private static readonly IDictionary<System.Reflection.Assembly, XmlDocument> licenseDocuments =
            new Dictionary<System.Reflection.Assembly, XmlDocument>();

        /// <summary>
        /// The message that is reported if no license is present.
        /// </summary>
        private static readonly string missingLicenseMessage = Unscramble("Mn khbdmrd ehkd entmc!");

        /// <summary>
        /// Builds a wqIm from the found license text at runtime, or from the license file beside
        /// the assembly otherwise. A null context, or a runtime search that finds nothing, throws a
        /// LicenseException when allowExceptions is set and returns null when it is not.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (context != null)
            {
                if (context.UsageMode == LicenseUsageMode.Runtime)
                {
                    // FindLicense returns either a cached XmlDocument, which is serialized here,
                    // or the string "#" left by a parse failure, which is passed on unchanged.
                    object found = this.FindLicense(type);
                    if (found != null)
                        return new wqIm(found is string ? (string) found : LicenseFileReader.Serialize((XmlDocument) found));
                }
                else
                {
                    // The key is null when no license file exists next to the assembly or the file
                    // cannot be read, and it is "#" when the file's XML is malformed.
                    string key = LicenseFileReader.Read(context, type);
                    wqIm license = new wqIm(key);
                    license.a(context.UsageMode == LicenseUsageMode.Designtime);
                    // The key is saved in the context for this type even when it is null, and the
                    // license is returned either way, so a missing file only produces the
                    // error-stream message below.
                    context.SetSavedLicenseKey(type, license.LicenseKey);
                    if (key == null)
                    {
                        // Writes the assembly's display name followed by the fixed message to
                        // standard error.
                        Console.Error.WriteLine(this.GetType().Assembly + ": " + missingLicenseMessage);
                    }
                    return license;
                }
            }
            // Reached when the context is null or when the runtime search found no license.
            if (allowExceptions)
                throw new LicenseException(type, instance, missingLicenseMessage);
            return null;
        }

        /// <summary>
        /// Shifts each letter and digit of the given text by one position.
        /// </summary>
        private static string Unscramble(string text)
        {
            // A null input gives null, and an empty input gives an empty string.
            if (text == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            string s = text;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // Lowercase letters, uppercase letters and digits each move one place forward and
                // wrap at the end of their range: 'a' becomes 'b', 'z' becomes 'a' and '9' becomes
                // '0'. All other characters, including spaces and punctuation, are copied
                // unchanged.
                if (c >= 'a' && c < 'z')
                    sb.Append((char) (c + 1));
                else if (c == 'z')
                    sb.Append('a');
                else if (c >= 'A' && c < 'Z')
                    sb.Append((char) (c + 1));
                else if (c == 'Z')
                    sb.Append('A');
                else if (c >= '0' && c < '9')
                    sb.Append((char) (c + 1));
                else if (c == '9')
                    sb.Append('0');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Looks for an embedded license in the assembly of the given type, the assemblies on the
        /// call stack and all loaded assemblies.
        /// </summary>
        private object FindLicense(Type type)
        {
            // The cache keeps a null entry for an assembly that was searched without success, so
            // ContainsKey tells "searched, nothing found" apart from "not yet searched", and each
            // assembly's resources are read once and then served from the cache.
            System.Reflection.Assembly assembly = type.Assembly;
            object license = null;
            if (licenseDocuments.ContainsKey(assembly))
            {
                // A cached null does not return here; it falls through to the wider searches
                // below.
                if (licenseDocuments[assembly] != null)
                {
                    return licenseDocuments[assembly];
                }
            }
            else
            {
                // This is the first search of the type's own assembly, and its result is cached
                // even when it is null.
                XmlDocument document = this.ReadEmbeddedLicense(assembly);
                licenseDocuments[assembly] = document;
                license = document;
            }
            // At this point license is non-null only if the read just above found a document; a
            // cached or fresh null moves on to the call stack.
            if (license != null)
            {
                return license;
            }
            try
            {
                // GetFrames lists the most recent call first, so walking from the last index down
                // to zero visits the outermost callers before the nearer ones, and the first
                // assembly holding a document wins.
                System.Diagnostics.StackFrame[] frames = new System.Diagnostics.StackTrace().GetFrames();
                if (frames != null)
                {
                    for (int i = frames.Length - 1; i >= 0; i--)
                    {
                        System.Reflection.MethodBase method = frames[i].GetMethod();
                        // A method with no declaring type falls back to its module's assembly.
                        System.Reflection.Assembly caller = method.DeclaringType != null
                            ? method.DeclaringType.Assembly
                            : method.Module.Assembly;
                        // Suppose the type's assembly has no resource but a calling assembly on
                        // the stack does: that document is read, cached and returned. A later call
                        // finds the cached null for the type's assembly and the cached document
                        // here, without reading any resources again.
                        if (!licenseDocuments.ContainsKey(caller))
                        {
                            XmlDocument document = this.ReadEmbeddedLicense(caller);
                            licenseDocuments[caller] = document;
                            license = document;
                            if (license != null)
                                return license;
                        }
                        else if (licenseDocuments[caller] != null)
                            return licenseDocuments[caller];
                    }
                }
            }
            catch (XmlException)
            {
                // A parse failure records "#", but the loop below overwrites it whenever it reads
                // another uncached assembly, because each read assigns its result to license. Any
                // other exception simply ends the stack walk.
                license = "#";
            }
            catch (Exception)
            {
            }
            try
            {
                System.Reflection.Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
                // Loaded assemblies are scanned from the end of the array, with the same cache
                // rules as the stack walk.
                for (int i = loaded.Length - 1; i >= 0; i--)
                {
                    System.Reflection.Assembly candidate = loaded[i];
                    if (!licenseDocuments.ContainsKey(candidate))
                    {
                        XmlDocument document = this.ReadEmbeddedLicense(candidate);
                        licenseDocuments[candidate] = document;
                        license = document;
                        if (license != null)
                            return license;
                    }
                    else if (licenseDocuments[candidate] != null)
                        return licenseDocuments[candidate];
                }
            }
            catch (XmlException)
            {
                license = "#";
            }
            catch (Exception)
            {
            }
            // When no source yields a document, the result is null, or "#" if a recorded parse
            // failure was not overwritten.
            return license;
        }

        /// <summary>
        /// Queries the given assembly for an embedded license file.
        /// </summary>
        /// <param name="assembly">the assembly to query for</param>
        /// <returns>the license document, or <c>null</c> if none is found</returns>
        private XmlDocument ReadEmbeddedLicense(System.Reflection.Assembly assembly)
        {
            // Dynamic assemblies are skipped and produce null without being searched.
            if (assembly.IsDynamic)
            {
                return null;
            }
            try
            {
                // Resources are checked in manifest order, and the first one whose name ends with
                // VqDx.Pq82 or VqDx.pq8e, ignoring case, is loaded; the two branches differ only
                // in the suffix they test.
                string[] names = assembly.GetManifestResourceNames();
                for (int i = 0; i < names.Length; i++)
                {
                    string s = names[i];
                    if (s.EndsWith(VqDx.Pq82, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Stream stream = assembly.GetManifestResourceStream(s);
                        if (stream != null)
                        {
                            XmlDocument doc = new XmlDocument();
                            // With the resolver cleared, Load does not fetch external DTDs or
                            // entities referenced by the document.
                            doc.XmlResolver = null;
                            doc.Load(stream);
                            return doc;
                        }
                    }
                    else if (s.EndsWith(VqDx.pq8e, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Stream stream = assembly.GetManifestResourceStream(s);
                        if (stream != null)
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.Load(stream);
                            return doc;
                        }
                    }
                }
            }
            catch
            {
            }
            // The catch above swallows failures while listing or parsing resources, including
            // malformed XML, so callers get null instead of an exception.
            return null;
        }

        /// <summary>
        /// A convenience class to read the licence data.
        /// </summary>
        private static class LicenseFileReader
        {
            /// <summary>
            /// Retrieves the license data from a license file next to the assembly of the given type.
            /// </summary>
            /// <param name="context">the license context to determine the assembly path</param>
            /// <param name="type">the type to expect the license for</param>
            /// <returns>the license data, or <c>null</c> if no license file is found</returns>
            internal static string Read(LicenseContext context, Type type)
            {
                string path = null;
                ITypeResolutionService service;
                // If the context offers a type resolution service, the service supplies the
                // assembly's path; otherwise the module's own file name is used below.
                if (context != null && (service = ((ITypeResolutionService) context.GetService(typeof (ITypeResolutionService))))
                    != null)
                {
                    path = service.GetPathOfAssembly(type.Assembly.GetName());
                }
                if (path == null)
                {
                    path = type.Module.FullyQualifiedName;
                }
                // The file named VqDx.pq8e beside the assembly is preferred, and VqDx.Pq82 is
                // tried only when the first one is absent.
                string licFilePath = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar + VqDx.pq8e;
                if (!File.Exists(licFilePath))
                {
                    licFilePath = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar + VqDx.Pq82;
                }
                if (File.Exists(licFilePath))
                {
                    try
                    {
                        // ReadFile already maps its own failures to "#" or null; this catch
                        // handles anything it lets through.
                        return ReadFile(licFilePath);
                    }
                    catch
                    {
                        return null;
                    }
                }
                return null;
            }

            /// <summary>
            /// Parses the license file and returns its serialized rendition.
            /// </summary>
            /// <param name="fileName">the file name</param>
            /// <returns>a string representation of the license file or
            /// <c>"#"</c> if the license file is corrupt or <c>null</c> if it cannot be read</returns>
            private static string ReadFile(string fileName)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With the resolver cleared, loading does not fetch external DTDs or entities
                    // named in the file.
                    doc.XmlResolver = null;
                    doc.Load(fileName);
                    return Serialize(doc);
                }
                catch (XmlException)
                {
                    // Malformed XML yields "#", so callers can tell a corrupt file apart from a
                    // missing or unreadable one, which yields null.
                    return "#";
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Encodes the license values into a string.
            /// </summary>
            internal static string Serialize(XmlDocument document)
            {
                StringBuilder b = new StringBuilder(1024);
                // Only direct children of the root element are used, and of those only elements
                // that have no child elements; deeper structure and attributes are ignored.
                foreach (XmlNode node in document.DocumentElement.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        if (node.SelectNodes("./*").Count == 0)
                        {
                            b.Append(node.LocalName).Append('|');
                            // Backslashes are doubled before pipes are escaped, so the backslash
                            // added in front of a pipe is not doubled again: the text a|b\c
                            // becomes a\|b\\c.
                            string innerText = node.InnerText.Replace("\\", "\\\\").Replace("|", "\\|");
                            b.Append(innerText).Append("|");
                        }
                    }
                }
                // Drops the trailing separator, so a root holding <Name>x</Name> and <Key>y</Key>
                // gives Name|x|Key|y.
                return b.ToString(0, b.Length - 1);
            }
        }
    }
}
