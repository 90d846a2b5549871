/*
 * Names the two client kinds, WindowsPhone8 and Windows8, for inbox notifications.
 */
namespace GarvaTo.Private.Commands.Inbox
{
    public enum NotificationClientType
    {
        WindowsPhone8,
        Windows8
    }
}
