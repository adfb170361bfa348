// Stands in for StrangeIoC's ICommand.
namespace strange.extensions.command.api
{
    public interface ICommand
    {
        void Execute();
        void Retain();
        void Release();
        void Fail();
        void Cancel();
        bool retain { get; }
        bool cancelled { get; set; }
        object data { get; set; }
        int sequenceId { get; set; }
    }
}
