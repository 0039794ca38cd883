/*
 * Runs one background operation at a time; each Run cancels the previous run through its token
 * source, waits for it to finish, then starts the new action with a fresh token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixrarel.Windows.Common.Helpers
{

    public class SelfCancelRestartTask
    {
        private Task restartTask;
        private CancellationTokenSource TokenSource { get; set; }

        public async Task Run(Action operation)
        {
            if (restartTask == null || restartTask.IsCanceled || restartTask.IsCompleted ||restartTask.IsFaulted)
            {
                TokenSource = new CancellationTokenSource();
            }
            else
            {
                this.TokenSource?.Cancel();
                // Awaiting rethrows if the previous run faulted or was canceled, so Run then exits
                // without starting the new operation.
                await restartTask;
                while (!restartTask.IsCompleted)
                {
                    this.TokenSource?.Cancel();
                    await restartTask;
                }
                TokenSource = new CancellationTokenSource();
            }

            // The action never receives the token, so cancelling it only stops a run that has not
            // started executing yet.
            restartTask = Task.Run(operation, TokenSource.Token);
        }
    }
}
