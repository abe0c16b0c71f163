// Stand-in for ModernHttpClient: the phone's native HTTP stack is not on this machine, so the
// library's HttpClient runs on a plain HttpClientHandler.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        /// <summary>
        /// A request sent from a thread with a SynchronizationContext (the phone's UI thread) counts as
        /// work in progress there until its answer comes, so the phone also waits for requests nobody awaits.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var context = SynchronizationContext.Current;
            context?.OperationStarted();
            try
            {
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                context?.OperationCompleted();
            }
        }
    }
}
