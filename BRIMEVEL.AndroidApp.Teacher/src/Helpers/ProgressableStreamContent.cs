using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// An upload body read from a stream in chunks. After each chunk the bytes sent so far go to
    /// the progress's Uploaded; a cancelled progress stops the upload. The stream is closed at the end.
    /// </summary>
    public class ProgressableStreamContent : HttpContent
    {
        const int chunkSize = 4096;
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
                var buffer = new byte[chunkSize];
                int uploaded = 0;
                int read;
                while ((read = await content.ReadAsync(buffer, 0, buffer.Length, progress.CancelationToken)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, read, progress.CancelationToken);
                    uploaded += read;
                    progress.Uploaded = uploaded;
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
