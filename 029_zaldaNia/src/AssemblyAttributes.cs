[assembly: System.Reflection.AssemblyVersionAttribute("3.6.0.0")]
