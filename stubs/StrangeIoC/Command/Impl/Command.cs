// Stands in for StrangeIoC's Command: Execute is overridden; Retain keeps it (and its sequence) waiting
// until Release; Fail stops its sequence.
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
    public class Command : ICommand
    {
        [Inject]
        public ICommandBinder commandBinder { get; set; }

        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        public object data { get; set; }
        public bool cancelled { get; set; }
        public int sequenceId { get; set; }
        public bool retain { get; private set; }

        /// <summary>
        /// Empty here; StrangeIoC's Command throws unless Execute is overridden.
        /// </summary>
        public virtual void Execute() { }

        public virtual void Retain() { retain = true; }

        public virtual void Release()
        {
            retain = false;
            if (commandBinder != null) commandBinder.ReleaseCommand(this);
        }

        public virtual void Fail()
        {
            if (commandBinder != null) commandBinder.Stop(this);
        }

        public void Cancel() { cancelled = true; }
    }
}
