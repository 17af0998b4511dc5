/*
 * Exception with a fixed message, thrown when communication with the remote coverage server fails;
 * it carries no inner exception.
 */
using System;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade
{
    internal class RemoteCoverageServerCommunicationException : Exception
    {
        public RemoteCoverageServerCommunicationException()
            : base("Remote Coverage Server communication failed")
        {
        }
    }
}
