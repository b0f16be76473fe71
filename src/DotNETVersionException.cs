/*
 * Raised when .NET version detection finds nothing or a version string cannot be parsed.
 */
using System;

namespace SolleVo.Utility
{
    public class DotNETVersionException : Exception
    {
        public DotNETVersionException() : base() { }
        public DotNETVersionException(string message) : base(message) { }
        public DotNETVersionException(string message, Exception inner) : base(message, inner) { }
    }
}
