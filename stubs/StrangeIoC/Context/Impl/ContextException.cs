// Stands in for StrangeIoC's ContextException: a context made wrongly.
using System;

namespace strange.extensions.context.impl
{
    public class ContextException : Exception
    {
        public ContextException(string message) : base(message) { }
    }
}
