using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace zaldaNia.Licensing {
  /// <summary>
  /// A license provider for the canvas components.
  /// </summary>
  /// <remarks>
  /// At runtime the license key is taken from the license context or from an embedded license resource,
  /// at design time from a license file next to the assembly of the component.
  /// </remarks>
  public sealed class CanvasLicenseProvider : LicenseProvider
  {
	/// <summary>
	/// The message text is stored shifted and restored by ShiftCharacters when the class is first
	/// initialized.
	/// </summary>
	private static readonly string s_reportHowToGetLicenseMessage = ShiftCharacters("Mn khbdmrd ehkd entmc!");

    /// <summary>
    /// Returns a license for the component type within the given license context.
    /// </summary>
    /// <returns>
    /// A valid <see cref="License"/>, or null if none could be obtained and exceptions are not allowed.
    /// </returns>
    /// <remarks>
    /// In a runtime license context the key is looked up in the saved license keys of the context,
    /// first without an assembly, then for each assembly in the call stack and for each loaded assembly.
    /// After that, an embedded license resource is searched.
    /// <p/>
    /// In a design-time license context the license file is searched in the folder of the assembly
    /// containing the type.
    /// </remarks>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
      // A null context skips every lookup and goes straight to the failure handling at the end.
      if(context != null) {
        if(context.UsageMode == LicenseUsageMode.Runtime) {
          // The null-assembly lookup comes first; if it finds nothing, the call stack is tried and
          // then every loaded assembly.
          String licKey = context.GetSavedLicenseKey(type, null);
          if(licKey != null)
            return new RuntimeLicense(licKey);

          //use stack trace
          try {
            StackTrace stackTrace = new StackTrace();
            StackFrame[] sfs = stackTrace.GetFrames();
            if(sfs != null) {
              foreach(StackFrame sf in sfs) {
                Assembly assembly = sf.GetMethod().DeclaringType.Assembly;
                licKey = context.GetSavedLicenseKey(type, assembly);
                if(licKey != null)
                  return new RuntimeLicense(licKey);
              }
            }
          } catch(Exception) {
          }

          //use any assembly
          try {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(Assembly assembly in assemblies) {
              licKey = context.GetSavedLicenseKey(type, assembly);
              if(licKey != null)
                return new RuntimeLicense(licKey);
            }
          } catch(Exception) {
          }

          // Last resort at runtime: a license resource embedded in one of the assemblies.
          XmlDocument licfile = GetLicenseFileForType(type);
          if(licfile != null) {
            return new RuntimeLicense(LicenseLoader.ExtractLicenseKey(licfile));
          }
        } else {
          // Any non-runtime context reads the license file next to the assembly and saves the key,
          // even a null one, into the context for later runtime lookups.
          string resLicenseKey = LicenseLoader.LocateLicenseKey(context, type);
          RuntimeLicense result = new RuntimeLicense(resLicenseKey);
          result.a(context.UsageMode == LicenseUsageMode.Designtime);

          context.SetSavedLicenseKey(type, result.LicenseKey);
          if(resLicenseKey == null) {
            // get the explanation on how to get a license
            Console.Error.WriteLine(GetType().Assembly + ": " + s_reportHowToGetLicenseMessage);
          }
          return result;
        }
      }
      // A runtime context that found no key ends up here as well.
      if(allowExceptions)
        throw new LicenseException(type, instance, s_reportHowToGetLicenseMessage);
      //we couldn't obtain a valid license.
      return null;
    }

	#region Modules
	internal static class LicenseLoader {

		/// <summary>
		/// Looks for the first file name and then the second in the folder of the assembly; if
		/// neither exists, or reading fails, the result is null.
		/// </summary>
		internal static string LocateLicenseKey(LicenseContext context, Type type) {
			string licFileName = null;
			if(context != null) {
				ITypeResolutionService trs = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
				if(trs != null) {
					licFileName = trs.GetPathOfAssembly(type.Assembly.GetName());
				}
			}
			// The module path is used when there is no type resolution service or it returned no
			// path.
			if(licFileName == null)
				licFileName = type.Module.FullyQualifiedName;
			String dir = Path.GetDirectoryName(licFileName);
			String file = dir + Path.DirectorySeparatorChar + LicenseFileNames.ay;
			if (!File.Exists(file))
				file = dir + Path.DirectorySeparatorChar + LicenseFileNames.az;
			if (!File.Exists(file))
				return null;

			try {
				return ReadLicenseKey(file);
			} catch {
				return null;
			}
		}

		internal static string ReadLicenseKey(string fileName) {
			try {
				XmlDocument doc = new XmlDocument();
				// A null resolver stops external entities and DTDs from being fetched while the
				// file loads.
				doc.XmlResolver = null;
				doc.Load(fileName);
				return ExtractLicenseKey(doc);
			} catch(Exception) {
				return null;
			}
		}
		//get everything from the license that isn't part of the signature into one string
		internal static String ExtractLicenseKey(XmlDocument document) {
			StringBuilder licenseFileContents = new StringBuilder(1024);
			foreach(XmlNode node in document.DocumentElement.ChildNodes) {
				if(node.NodeType == XmlNodeType.Element) {
					if(node.SelectNodes("./*").Count > 0)
						continue;
					licenseFileContents.Append(node.LocalName).Append('|');
					String value = node.InnerText.Replace("\\", "\\\\").Replace("|", "\\|");
					licenseFileContents.Append(value).Append("|");
				}
			}
			// Example: <a>x</a><b>y|z</b> gives "a|x|b|y\|z".
			return licenseFileContents.ToString(0, licenseFileContents.Length-1);
		}
	}
	#endregion

	/// <summary>
	/// Caches one result per assembly. A null entry means "searched, nothing found" and is never
	/// searched again. The dictionary has no locking.
	/// </summary>
	private static readonly IDictionary<Assembly, XmlDocument> s_assembly2licenseKey = new Dictionary<Assembly, XmlDocument>();

	/// <summary>
	/// Rotates letters and digits forward by one, wrapping z→a, Z→A and 9→0; other characters stay
	/// as they are. Example: "az9" becomes "ba0".
	/// </summary>
	private static string ShiftCharacters(string value)
	{
		if (value == null) return null;
		StringBuilder newkey = new StringBuilder(value.Length);
		foreach (char c in value)
		{
			char newc;
			if (c == 'z') newc = 'a';
			else if (c == 'Z') newc = 'A';
			else if (c == '9') newc = '0';
			else if ((c >= '0') && (c < '9')) newc = (char)(c + 1);
			else if ((c >= 'A') && (c < 'Z')) newc = (char)(c + 1);
			else if ((c >= 'a') && (c < 'z')) newc = (char)(c + 1);
			else newc = c;
			newkey.Append(newc);
		}
		return newkey.ToString();
	}

	private XmlDocument GetLicenseFileForType(Type type) {
      Assembly assembly = type.Assembly;
      XmlDocument result = null;
      //find license file for type
      if(s_assembly2licenseKey.ContainsKey(assembly)) {
        if(s_assembly2licenseKey[assembly] != null)
          return s_assembly2licenseKey[assembly];
      } else {
        result = GetLicenseFileForAssembly(assembly);
        s_assembly2licenseKey[assembly] = result;
      }
      if(result != null)
        return result;

      //search the stack
      try {
        StackTrace stackTrace = new StackTrace();
        StackFrame[] sfs = stackTrace.GetFrames();
        if(sfs != null) {
          // Frames are walked from the outermost caller inward.
          for(int i = sfs.Length - 1; i >= 0; i--) {
            StackFrame sf = sfs[i];
            assembly = sf.GetMethod().DeclaringType.Assembly;
            if(!s_assembly2licenseKey.ContainsKey(assembly)) {
              result = GetLicenseFileForAssembly(assembly);
              s_assembly2licenseKey[assembly] = result;
              if(result != null)
                return result;
            } else {
              if(s_assembly2licenseKey[assembly] != null)
                return s_assembly2licenseKey[assembly];
            }
          }
        }
      } catch(Exception) {
      }

      //find the license file for all assemblies
      try {
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        // Loaded assemblies are checked from the last one back to the first.
        for(int i = assemblies.Length - 1; i >= 0; i--) {
          Assembly assembly1 = assemblies[i];
          if(!s_assembly2licenseKey.ContainsKey(assembly1)) {
            result = GetLicenseFileForAssembly(assembly1);
            s_assembly2licenseKey[assembly1] = result;
            if(result != null)
              return result;
          } else {
            if(s_assembly2licenseKey[assembly1] != null)
              return s_assembly2licenseKey[assembly1];
          }
        }
      } catch(Exception) {
      }
      return null;
    }

	private XmlDocument GetLicenseFileForAssembly(Assembly assembly) {
		String[] resourceNames = assembly.GetManifestResourceNames();
		foreach(string resourceName in resourceNames) {
			// Compared case-insensitively by suffix, so the first resource whose name ends with
			// the file name is loaded. A malformed document throws from here.
			if(!resourceName.ToLower().EndsWith(LicenseFileNames.az.ToLower())) {
				continue;
			}
			Stream s = assembly.GetManifestResourceStream(resourceName);
			if(s != null) {
				XmlDocument licenseDocument = new XmlDocument();
				licenseDocument.XmlResolver = null;
				licenseDocument.Load(s);
				return licenseDocument;
			}
		}
		return null;
	}
  }
}
