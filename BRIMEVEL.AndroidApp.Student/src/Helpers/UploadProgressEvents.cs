/*
 * Carries one upload's progress, state changes and cancellation between the uploader and its
 * listeners. Setting Uploaded raises ProgressChanged, and ChangeState raises StateChanged. Cancel
 * trips the wrapped token that IsCanceled and CancelationToken expose.
 */
using System;
using System.Threading;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class UploadProgressEvents
    {
        readonly CancellationTokenSource cancellationTokenSource;
        public UploadProgressEvents() : this(new CancellationTokenSource())
        {

        }

        /// <summary>
        /// Passing an existing source lets several uploads share one cancellation.
        /// </summary>
        public UploadProgressEvents(CancellationTokenSource cancellationTokenSource)
        {
            this.cancellationTokenSource = cancellationTokenSource;
        }

        public void Cancel()
        {
            this.cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Write-only: the value is not stored, only forwarded to ProgressChanged subscribers.
        /// </summary>
        public int Uploaded { set { ProgressChanged?.Invoke(this, value); } }

        public bool IsCanceled { get { return cancellationTokenSource.IsCancellationRequested; } }
        public CancellationToken CancelationToken { get { return cancellationTokenSource.Token; } }

        public void ChangeState(DownloadState state)
        {
            StateChanged?.Invoke(this, state);
        }

        public event EventHandler<DownloadState> StateChanged;
        public event EventHandler<int> ProgressChanged;
    }
}
