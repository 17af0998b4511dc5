// Stand-in for NetOffice's Word documents: no office suite here, so opening fails.
using System;

namespace NetOffice.WordApi
{
    public class Documents
    {
        public Document Open(string fileName, object confirmConversions, object readOnly)
        {
            throw new NotSupportedException("No office suite is on this machine to open " + fileName);
        }
    }
}
