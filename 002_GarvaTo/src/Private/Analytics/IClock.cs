/*
 * Supplies the current UTC date and time through a replaceable interface.
 */
namespace GarvaTo.Private.Analytics
{
 public interface IClock
 {
     System.DateTime GetCurrentDateTimeUtc();
 }
}
