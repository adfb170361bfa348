// Stands in for StrangeIoC's ICommandBinding: commandBinder.Bind(key).To<Cmd>().Once() / .InSequence() / .Pooled().
using System;

namespace strange.extensions.command.api
{
    public interface ICommandBinding
    {
        object key { get; }
        Type[] value { get; }
        bool isOneOff { get; }
        bool isSequence { get; }
        bool isPooled { get; }

        ICommandBinding To<T>();
        ICommandBinding To(Type commandType);
        ICommandBinding Once();
        ICommandBinding InParallel();
        ICommandBinding InSequence();
        ICommandBinding Pooled();
    }
}
