// Stand-in for the live templates engine's template (an engine, not rebuilt): its shortcut, description, text,
// categories, the places it applies to, its context, its own properties and the points of its scope.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates
{
  public class Template
  {
    private readonly List<ITemplateScopePoint> myScopePoints = new List<ITemplateScopePoint>();

    public Template(string shortcut, string description, string text, bool reformat, bool shortenQualifiedReferences,
      bool isReadOnly, TemplateApplicability[] applicability)
    {
      Shortcut = shortcut;
      Description = description;
      Text = text;
      Reformat = reformat;
      ShortenQualifiedReferences = shortenQualifiedReferences;
      IsReadOnly = isReadOnly;
      Applicability = applicability;
    }

    public Guid UID { get; internal set; } = Guid.NewGuid();

    public string Shortcut { get; set; }

    public string Description { get; set; }

    public string Text { get; set; }

    public bool Reformat { get; }

    public bool ShortenQualifiedReferences { get; }

    public bool IsReadOnly { get; }

    public TemplateApplicability[] Applicability { get; }

    public IList<string> Categories { get; } = new List<string>();

    /// <summary>Where the template is offered; everywhere when null.</summary>
    public JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context.ITemplateContext Context { get; set; }

    /// <summary>The template's own properties by name (those of a file template among them).</summary>
    public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();

    public IEnumerable<ITemplateScopePoint> ScopePoints => myScopePoints;

    public void SetScopePoints(IEnumerable<ITemplateScopePoint> points)
    {
      myScopePoints.Clear();
      myScopePoints.AddRange(points);
    }

    /// <summary>A copy of the template, under a new id when newUid.</summary>
    public Template Clone(bool newUid)
    {
      var clone = new Template(Shortcut, Description, Text, Reformat, ShortenQualifiedReferences, IsReadOnly, Applicability.ToArray());
      if (!newUid)
        clone.UID = UID;
      foreach (var category in Categories)
        clone.Categories.Add(category);
      clone.Context = Context;
      foreach (var property in Properties)
        clone.Properties[property.Key] = property.Value;
      clone.SetScopePoints(myScopePoints);
      return clone;
    }
  }
}
