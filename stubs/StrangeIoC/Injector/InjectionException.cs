// Stands in for StrangeIoC's InjectionException: a value asked for that nothing is bound to.
using System;

namespace strange.extensions.injector
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message) { }
    }
}
