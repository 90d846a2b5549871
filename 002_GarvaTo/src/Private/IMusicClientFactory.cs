/*
 * Creates IMusicClient instances through a single Create method.
 */
namespace GarvaTo.Private
{
    public interface IMusicClientFactory
    {
        IMusicClient Create();
    }
}
