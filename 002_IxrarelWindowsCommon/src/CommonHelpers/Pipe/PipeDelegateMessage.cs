/*
 * Handler signature for PipeServer's PipeMessage event.
 */
namespace Ixrarel.Windows.Common.CommonHelpers.Pipe
{
    public delegate void DelegateMessage(object sender, PipeServiceEventArgs pipeServiceEventArgs);
}
