/*
 * Marks a class as an MSBuild project loader part, implicitly used.
 */
using System;
using JetBrains.Application.Parts;
using JetBrains.Annotations;


namespace JetBrains.ProjectModel.MsBuild
{
  [MeansImplicitUse, AttributeUsage(AttributeTargets.Class)]
  public class MsBuildProjectLoaderAttribute : PartAttribute
  {    
  }
}
