// Stand-in for ModernHttpClient.NativeMessageHandler, which sends through the device's native
// network stack: here the plain .NET HttpClientHandler does the work.
namespace ModernHttpClient
{
    using System.Net.Http;

    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
