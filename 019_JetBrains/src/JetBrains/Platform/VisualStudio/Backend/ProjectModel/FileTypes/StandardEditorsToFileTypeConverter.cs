using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.FileTypes
{
  /// <summary>
  /// Static table from editor GUIDs to project file types, shared by the mapper and the extension
  /// mapping.
  /// </summary>
  [ShellComponent(InstantiationEx.LegacyDefault)]
  public class StandardEditorsToFileTypeConverter
  {
    // This class maps between the GUIDs in a project file to our internal editor GUIDs and project file types
    // https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.shell.vsconstants.aspx
    // https://msdn.microsoft.com/en-us/library/6dfbd6b4-e9a0-40da-a14a-27044ba35b5f%28v=vs.80%29.aspx
    public readonly (Guid editorGuid, ProjectFileType projectFileType, string extension)[] EditorsMap =
    {
      (new Guid("{08467b34-b90f-4d91-bdca-eb8c8cf3033a}"), CSharpProjectFileType.Instance, null),
      (new Guid("{A6C744A8-0E4A-4FC6-886A-064283054674}"), CSharpProjectFileType.Instance, null),
      (new Guid("{2C015C70-C72C-11D0-88C3-00A0C9110049}"), VBProjectFileType.Instance, null), 
      (new Guid("{6C33E1AA-1401-4536-AB67-0E21E6E569DA}"), VBProjectFileType.Instance, null),
      (new Guid("{32CC8DFA-2D70-49b2-94CD-22D57349B778}"), XmlProjectFileType.Instance, null),
      (new Guid("{6D2695F9-5365-4A78-89ED-F205C045BFE6}"), XmlProjectFileType.Instance, null), // XML Editor
      (new Guid("{412B8852-4F21-413B-9B47-0C9751D3EBFB}"), XmlProjectFileType.Instance, null), // Web Data Navigator
      (new Guid("{FA3CD31E-987B-443A-9B81-186104E8DAC1}"), XmlProjectFileType.Instance, null), // XSLT Template Designer
      (new Guid("{b465b5ad-8799-4507-b90a-ee29acf36af9}"), XmlProjectFileType.Instance, null), // XML Editor
      (new Guid("{c14bd170-3ebb-dace-8c07-dd9dbf72940e}"), XmlProjectFileType.Instance, null), // Source Code Only (text window only)
      (new Guid("{c99aea30-8e36-4515-b76f-496f5a48a6aa}"), XmlProjectFileType.Instance, null), // Source Code Only
      // Generated from a schema
      (new Guid("{07AC752B-D2B0-4dcd-AD9C-237BF561A30A}"), XsdProjectFileType.Instance, null),
      (new Guid("{dee6cef9-3bca-449a-82a6-fc757d6956fb}"), XsdProjectFileType.Instance, null), // XSD does not generate code
      // Normally .aspx
      (new Guid("{39398A2C-C7EC-417c-850D-06C3CAEBF76A}"), AspProjectFileType.Instance, null), // native HTML editor
      (new Guid("{25B02EE5-DB4E-48bd-A9BB-4FD280EB058B}"), AspProjectFileType.Instance, null),
      (new Guid("{F390D63C-F7D8-4E74-AA04-57C1ECF53D4D}"), AspProjectFileType.Instance, null),
      (new Guid("{4D30FDB3-AB3E-4810-B6F2-64627BCCA384}"), AspProjectFileType.Instance, null), // basic ASP.NET editor
      (new Guid("{57312C73-6202-49E9-B1E1-40EA1A6DC1F6}"), AspProjectFileType.Instance, null), // basic ASP.NET editor code view
      (new Guid("{D704C95A-F138-4c97-8B90-AE8287758DD1}"), AspProjectFileType.Instance, null), // SM and host designer
      (new Guid("{9D5CE001-788A-4856-A350-4EB6AC570047}"), AspProjectFileType.Instance, null), // Source and host designer
      (new Guid("{B30AFBFF-D992-43b7-B62D-2642580A2883}"), AspProjectFileType.Instance, null), // Source and host designer (output window)
      // Normally .asax
      (new Guid("{5FA86C67-6204-4eed-81DE-E9A98BD4E207}"), AsxxProjectFileType.Instance, null),
      (new Guid("{DAB1E6DB-4119-49a3-ACE3-0FE8F3E0669F}"), AsxxProjectFileType.Instance, null),
      (new Guid("{80323CE9-9455-4f20-8F50-DC4916F5BF9E}"), AsxxProjectFileType.Instance, null),
      (new Guid("{FB9167C9-D3B8-4EDA-8083-9AF6B6F6DA62}"), AsxxProjectFileType.Instance, null), // Use ObjectDesigner
      // Normally .htm
      (new Guid("{8281C572-2171-45AA-A642-7D8BC1662F1C}"), HtmlProjectFileType.Instance, null),
      (new Guid("{C76D83F8-A489-11D0-8195-00A0C91BBEE3}"), HtmlProjectFileType.Instance, null), // HTML W3C Editor
      // Normally .css
      (new Guid("{A5401142-F49D-43DB-90B1-F57BA349E55C}"), CssProjectFileType.Instance, null), // CSS Editor
      (new Guid("{226F7E34-0AE8-4157-9CD8-B66B4EAF2C7B}"), CssProjectFileType.Instance, null), // Style Builder
      (new Guid("{29947C11-E110-4596-85B8-42A21EF46F6B}"), JavaScriptProjectFileType.Instance, null),
      (new Guid("{A52A054C-5228-4819-B568-E5B8040801B5}"), JavaScriptProjectFileType.Instance, null), // Script Block Editor
      // Script Block Editor. Although this is used for .vbs, it's the HTML script block editor. It's possible to change the
      // extension of a file opened with this editor to anything that gets associated with this editor. But there's no UI
      // for it, so it should be considered Text
      (new Guid("{14d17961-fe51-464d-9111-c4af11d7d99a}"), JavaScriptProjectFileType.Instance, null),
      // .json
      (new Guid("{0d01c667-7d7A-4945-87bf-71fd98d78cb9}"), JsonProjectFileType.Instance, null), // Code editor
      (new Guid("{90a6b3a7-c1a3-4009-a288-e2ff89e96fa0}"), JsonProjectFileType.Instance, null), // Container designer
      // Xaml
      (new Guid("{AB74981D-EB87-4694-B260-42DC4594B42A}"), XamlProjectFileType.Instance, null),  // Xaml Editor
      (new Guid("{e9b8485c-1217-4277-9ed6-c825a5ac1968}"), XamlProjectFileType.Instance, null),  // XAML Designer
      (new Guid("{d4d9fcbc-b26a-4c41-ab9f-11fd2466829a}"), XamlProjectFileType.Instance, null),  // Blend XAML Designer

      // There are a lot more extensions that map to different editors/project types.

      // May not be mapped inside MelbeTra (cse-50596)
      (new Guid("{8281C572-2171-45AA-A642-7D8BC1662F1C}"), UnknownProjectFileType.Instance, ".asa"), // Active Server Application
      (new Guid("{8281C572-2171-45AA-A642-7D8BC1662F1C}"), UnknownProjectFileType.Instance, ".asp"), // Active Server Page
      (new Guid("{8281C572-2171-45AA-A642-7D8BC1662F1C}"), JsxProjectFileType.Instance, ".jsx"), // JSX file
      (new Guid("{C76D83F8-A489-11D0-8195-00A0C91BBEE3}"), UnknownProjectFileType.Instance, ".asa"), // Active Server Application
      (new Guid("{C76D83F8-A489-11D0-8195-00A0C91BBEE3}"), UnknownProjectFileType.Instance, ".asp"), // Active Server Page
      (new Guid("{C76D83F8-A489-11D0-8195-00A0C91BBEE3}"), JsxProjectFileType.Instance, ".jsx"), // JSX file
      (new Guid("{29947C11-E110-4596-85B8-42A21EF46F6B}"), UnknownProjectFileType.Instance, ".vbs"), // WSH file is not JS
      (new Guid("{A52A054C-5228-4819-B568-E5B8040801B5}"), UnknownProjectFileType.Instance, ".vbs"), // WSH file is not JS
      
      // Custom types support for the above
      (new Guid("{0f2454b1-a556-402d-a7d0-1fde7f99dee0}"), TypeScriptProjectFileType.Instance, ".ts"), // TypeScript file
      (new Guid("{0f2454b1-a556-402d-a7d0-1fde7f99dee0}"), TypeScriptProjectFileType.Instance, ".tsx"), // TypeScript file
      (new Guid("{0f2454b1-a556-402d-a7d0-1fde7f99dee0}"), JavaScriptProjectFileType.Instance, ".js"), // JavaScript file
      (new Guid("{0f2454b1-a556-402d-a7d0-1fde7f99dee0}"), JavaScriptProjectFileType.Instance, ".es6"), // EcmaScript 6 file
      (new Guid("{0f2454b1-a556-402d-a7d0-1fde7f99dee0}"), JavaScriptProjectFileType.Instance, ".jsx"), // JavaScript XML file
      
      (new Guid("{ff4d6aca-9352-4a5f-821e-f4d6ebdcab11}"), ResxProjectFileType.Instance, ".resx"),
      (new Guid("{ff4d6aca-9352-4a5f-821e-f4d6ebdcab11}"), ReswProjectFileType.Instance, ".resw"),

    };

    /// <summary>
    /// The parameter is accepted but not used; the table needs no input.
    /// </summary>
    public StandardEditorsToFileTypeConverter([NotNull] IProjectFileTypes projectFileTypes)
    {
    }
  }
}
