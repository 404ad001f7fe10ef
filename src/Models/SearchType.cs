/*
 * Search criteria: by JabberId (value 0) or by Email.
 */
namespace SolvaRia.IMProvider.Models
{
    public enum SearchType
    {
        JabberId,
        Email
    }
}
