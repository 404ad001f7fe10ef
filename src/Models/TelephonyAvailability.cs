/*
 * Telephony states; Busy is 0, following declaration order.
 */
namespace SolvaRia.IMProvider.Models
{
    public enum TelephonyAvailability
    {
        Busy,
        Free,
        Offline
    }
}
