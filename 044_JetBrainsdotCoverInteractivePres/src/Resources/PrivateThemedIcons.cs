/*
 * Declares two groups of nested classes, each binding a name to an IconId that points at an entry
 * in a XAML icon resource: one group for the filter editor and one for reporting. Callers read a
 * nested class's static Id field to get its icon, and no other logic runs. Each nested class
 * states the same three values twice, once in its CompiledIconClass attribute and once in the
 * CompiledIconId it builds, so the two copies must stay identical. The outer classes have no
 * members besides these nested types.
 */
namespace JetBrains.dotCover.Interactive.Presentation.Resources {
  /// <summary>
  /// Holds fourteen icon classes that all use the FiltersEditor resource path. Across them the
  /// integers 0 through 13 each appear exactly once, and each class uses the same integer in its
  /// attribute and in its Id.
  /// </summary>
  internal sealed class FiltersEditorPrivateThemedIcons {
    /// <summary>
    /// The attribute receives the resource path, the integer and the name string. The
    /// CompiledIconId below receives the same three values, so if one copy is edited without the
    /// other, the attribute and the Id no longer describe the same icon.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterAssembly")]
    internal sealed class FilterAssembly : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      /// <summary>
      /// Id is static, so the CompiledIconId is built once, during the type's static initialization
      /// before the field is first read. Every read then returns that one instance. It is exposed
      /// as the base IconId type, so callers only see IconId members.
      /// </summary>
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 2, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterAssembly");
    }
    
    /// <summary>
    /// Each name string is the common prefix followed by the class name. Here that is the prefix
    /// plus FilterAttribute, with integer 4. Renaming the class without editing both strings breaks
    /// that pattern.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 4, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterAttribute")]
    internal sealed class FilterAttribute : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      /// <summary>
      /// The verbatim literals here contain no backslashes or quotes, so they produce the same text
      /// as the plain literals in the attribute above. That is why the two copies compare equal.
      /// </summary>
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 4, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterAttribute");
    }
    
    /// <summary>
    /// FilterClass uses integer 6 in both places.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 6, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterClass")]
    internal sealed class FilterClass : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 6, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterClass");
    }
    
    /// <summary>
    /// FilterCreate uses integer 11, which is out of order with its neighbours. The integers do not
    /// follow the alphabetical order of the classes, so position in this file says nothing about
    /// which integer a class carries.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 11, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterCreate")]
    internal sealed class FilterCreate : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 11, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterCreate");
    }
    
    /// <summary>
    /// FilterDelete uses integer 1 in both the attribute and the Id.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterDelete")]
    internal sealed class FilterDelete : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 1, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterDelete");
    }
    
    /// <summary>
    /// FilterEdit uses integer 8, shared by its attribute and Id.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 8, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterEdit")]
    internal sealed class FilterEdit : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 8, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterEdit");
    }
    
    /// <summary>
    /// FilterError uses integer 7 in both places.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 7, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterError")]
    internal sealed class FilterError : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 7, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterError");
    }
    
    /// <summary>
    /// FilterExclude takes 0, the lowest integer in this group, repeated in the attribute and the
    /// Id.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterExclude")]
    internal sealed class FilterExclude : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 0, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterExclude");
    }
    
    /// <summary>
    /// FilterExcludeByAttribute uses integer 9. Its name string follows the same
    /// prefix-plus-class-name pattern, so it is the longest string in the group.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 9, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterExcludeByAttribute")]
    internal sealed class FilterExcludeByAttribute : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 9, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterExcludeByAttribute");
    }
    
    /// <summary>
    /// FilterInclude uses integer 5 in both places.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 5, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterInclude")]
    internal sealed class FilterInclude : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 5, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterInclude");
    }
    
    /// <summary>
    /// FilterInformation takes 13, the highest integer in this group. With it the group covers 0
    /// through 13 with no gaps.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 13, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterInformation")]
    internal sealed class FilterInformation : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 13, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterInformation");
    }
    
    /// <summary>
    /// FilterMethod uses integer 12 in both the attribute and the Id.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 12, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterMethod")]
    internal sealed class FilterMethod : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 12, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterMethod");
    }
    
    /// <summary>
    /// FilterScopeGlobal uses integer 3 in both places.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 3, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterScopeGlobal")]
    internal sealed class FilterScopeGlobal : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 3, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterScopeGlobal");
    }
    
    /// <summary>
    /// FilterScopeLocal uses integer 10, matching in the attribute and the Id.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 10, "JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterScopeLocal")]
    internal sealed class FilterScopeLocal : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/FiltersEditorIcons/ThemedIcons.FiltersEditor.Generated.Xaml", 10, @"JetBrainsDotCoverInteractivePresentationResourcesFiltersEditorFilterScopeLocal");
    }
  }

  /// <summary>
  /// Holds four icon classes on the Reporting resource path, with integers 0 through 3 each used
  /// once. These integers overlap those of the filter group, but each class pairs its integer with
  /// a different path.
  /// </summary>
  internal sealed class ReportingPrivateThemedIcons {
    /// <summary>
    /// Export uses integer 2. Like every class here, it repeats the Reporting path, the integer and
    /// its prefixed name in the attribute and the Id.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesReportingExport")]
    internal sealed class Export : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      /// <summary>
      /// As in the filter group, this static Id is built once per type and typed as IconId. Its
      /// verbatim strings match the attribute's plain ones character for character.
      /// </summary>
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 2, @"JetBrainsDotCoverInteractivePresentationResourcesReportingExport");
    }
    
    /// <summary>
    /// HtmlReport uses integer 1 in both places.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesReportingHtmlReport")]
    internal sealed class HtmlReport : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 1, @"JetBrainsDotCoverInteractivePresentationResourcesReportingHtmlReport");
    }
    
    /// <summary>
    /// JsonReport takes 3, the highest integer in the reporting group.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 3, "JetBrainsDotCoverInteractivePresentationResourcesReportingJsonReport")]
    internal sealed class JsonReport : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 3, @"JetBrainsDotCoverInteractivePresentationResourcesReportingJsonReport");
    }
    
    /// <summary>
    /// XmlReport takes 0, matching the Id below. Reporting name strings use the prefix ending in
    /// Reporting rather than FiltersEditor, followed by the class name.
    /// </summary>
    [global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesReportingXmlReport")]
    internal sealed class XmlReport : global::JetBrains.UI.Icons.CompiledIcons.CompiledIconClass {
      internal static global::JetBrains.UI.Icons.IconId Id = new global::JetBrains.UI.Icons.CompiledIcons.CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/ReportingIcons/ThemedIcons.Reporting.Generated.Xaml", 0, @"JetBrainsDotCoverInteractivePresentationResourcesReportingXmlReport");
    }
  }
}
