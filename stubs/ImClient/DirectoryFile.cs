// Stand-in for the client program that loads the module: the directory file that its server
// search reads, with the loading program's settings.
using SolvaRia.IMProvider.Interfaces;
using SolvaRia.IMProvider.Models;

namespace ImClient;

public class DirectoryFile
{
    public string LoginId { get; set; }
    public string XmppDomain { get; set; }
    public bool InstantMessagingEnabled { get; set; }
    public double ContactRetentionMinutes { get; set; }
    public List<DirectoryUser> Users { get; set; } = new();
}

public class DirectoryUser : IUcOfficeUser
{
    public string Id { get; set; }
    public string JabberId { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string ChatPresenceMessage { get; set; }
    public string InternalPhone { get; set; }
    public string MobilePhone { get; set; }
    public string Phone { get; set; }
    public string Phone2 { get; set; }
    public string HomePhone { get; set; }
    public bool DoNotDisturb { get; set; }
    public TelephonyAvailability TelephonyAvailability { get; set; }
    public ChatAvailability ChatAvailability { get; set; }

    /// <summary>
    /// The picture's image file in base64; absent when the user has none.
    /// </summary>
    public string Avatar { get; set; }
}
