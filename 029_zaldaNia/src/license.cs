using System.Reflection;

[assembly: AssemblyVersion("3.6.0.0")]
