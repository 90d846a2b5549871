// Imported by AddUserHistoryCommand; the event serialisation it uses lives on UserEvent itself.
namespace GarvaTo.Internal.Extensions
{
}
