using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace LicenseProtection
{
    /// <summary>
    /// Marker attribute used for assigning a licensing namespace and a license id to an assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    [ComVisible(false)]
    public sealed class LicensingCommonsAttribute : Attribute
    {
        private string licensingNamespace;
        private int licensingId;

        public LicensingCommonsAttribute(String licensingNamespace, int licensingId)
        {
            this.licensingNamespace = licensingNamespace;
            this.licensingId = licensingId;
        }

        public string LicensingNamespace
        {
            get { return licensingNamespace; }
        }

        public int LicensingId
        {
            get { return licensingId; }
        }
    }
}
