// Imported by the commands that read the system clock and culture; nothing of its own is needed by them.
namespace GarvaTo.Private.SystemInterface
{
}
