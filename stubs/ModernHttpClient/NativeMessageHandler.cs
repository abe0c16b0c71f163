// Stand-in for ModernHttpClient: the phone's native HTTP stack is not on this machine, so the
// library's HttpClient runs on a plain HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
