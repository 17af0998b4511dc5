// Stand-in for the platform's factory of C++ project properties: the C++ project type GUID.
using System;

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public static class VCXProjectPropertiesFactory
  {
    public static readonly Guid VCXProjectTypeGuid = new Guid("8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942");
  }
}
