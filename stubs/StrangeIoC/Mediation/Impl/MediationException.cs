// Stands in for StrangeIoC's MediationException: a view or mediator bound wrongly.
using System;

namespace strange.extensions.mediation.impl
{
    public class MediationException : Exception
    {
        public MediationException(string message) : base(message) { }
    }
}
