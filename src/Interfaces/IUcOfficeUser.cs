/*
 * Defines the user shape: identifiers, optional name, email and phone fields, and availability and
 * do-not-disturb flags.
 */
using SolvaRia.IMProvider.Models;

namespace SolvaRia.IMProvider.Interfaces

{
    public interface IUcOfficeUser
    {
        /// <summary>
        /// Id and JabberId are declared non-nullable, while the remaining text fields may be null.
        /// </summary>
        public string Id { get; set; }
        public string JabberId { get; set; }
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? ChatPresenceMessage { get; set; }
        public string? InternalPhone { get; set; }
        public string? MobilePhone { get; set; }
        public string? Phone { get; set; }
        public string? Phone2 { get; set; }
        public string? HomePhone { get; set; }

        public bool DoNotDisturb { get; set; }
        public TelephonyAvailability TelephonyAvailability { get; set; }
        public ChatAvailability ChatAvailability { get; set; }
    }
}
