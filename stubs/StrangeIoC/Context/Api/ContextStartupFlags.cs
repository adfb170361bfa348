// Stands in for StrangeIoC's ContextStartupFlags: whether a context maps and launches itself when made.
using System;

namespace strange.extensions.context.api
{
    [Flags]
    public enum ContextStartupFlags
    {
        AUTOMATIC = 0,
        MANUAL_MAPPING = 1,
        MANUAL_LAUNCH = 2,
    }
}
