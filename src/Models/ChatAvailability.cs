/*
 * Chat presence states; Free is 0, following declaration order.
 */
namespace SolvaRia.IMProvider.Models
{
    public enum ChatAvailability
    { 
        Free,
        Away,
        DoNotDisturb,
        Unavailable
    };
}
