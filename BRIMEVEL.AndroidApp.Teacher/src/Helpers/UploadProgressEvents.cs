/*
 * Carries an upload's progress, state changes and cancellation between the uploader and its
 * observers: setting Uploaded raises ProgressChanged, ChangeState raises StateChanged, and Cancel
 * trips the token.
 */
using System;
using System.Threading;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class UploadProgressEvents
    {
        /// <summary>
        /// Write-only: the value is passed straight to ProgressChanged and never stored.
        /// </summary>
        public int Uploaded { set { ProgressChanged?.Invoke(this, value); } }
        public bool IsCanceled { get { return cancellationTokenSource.IsCancellationRequested; } }
        public CancellationToken CancelationToken { get { return cancellationTokenSource.Token; } }
        CancellationTokenSource cancellationTokenSource;
        public UploadProgressEvents() : this(new CancellationTokenSource()) { }
        /// <summary>
        /// Lets an external source be shared, so cancelling it elsewhere also trips IsCanceled.
        /// </summary>
        public UploadProgressEvents(CancellationTokenSource cancellationTokenSource) => this.cancellationTokenSource = cancellationTokenSource;

        public void Cancel() => cancellationTokenSource.Cancel();

        public event EventHandler<DownloadState> StateChanged;
        public void ChangeState(DownloadState state) => StateChanged?.Invoke(this, state);

        public event EventHandler<int> ProgressChanged;
    }
}
