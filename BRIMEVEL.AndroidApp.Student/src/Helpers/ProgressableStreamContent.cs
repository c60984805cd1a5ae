using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// An upload body sent from a stream in blocks; after each block the bytes sent so far go to
    /// the progress's Uploaded, and a cancelled progress stops the upload. The stream is closed at
    /// the end.
    /// </summary>
    public class ProgressableStreamContent : HttpContent
    {
        const int blockSize = 4096;
        readonly Stream content;
        readonly UploadProgressEvents progress;

        public ProgressableStreamContent(Stream content, UploadProgressEvents progress)
        {
            this.content = content;
            this.progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            using (content)
            {
                var buffer = new byte[blockSize];
                int sent = 0;
                int count;
                while ((count = await content.ReadAsync(buffer, 0, buffer.Length, progress.CancelationToken)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, count, progress.CancelationToken);
                    sent += count;
                    progress.Uploaded = sent;
                }
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = content.Length;
            return true;
        }
    }
}
