using SolvaRia.IMProvider.Interfaces;
using SolvaRia.IMProvider.Models;

namespace SolvaRia.IMProvider.Tests;

/// <summary>
/// The test's own loading program: a server of users and a log of the chats and calls asked for.
/// </summary>
internal class TestController : IUcOfficeController
{
    public string LoginId { get; set; } = "alice";
    public string XmppDomain => "example.org";
    public List<TestUser> Users { get; } = new();
    public List<string> Actions { get; } = new();
    public Dictionary<string, byte[]> Avatars { get; } = new();

    public Task<IUcOfficeUser> SearchUserAsync(string searchValue, SearchType searchType) =>
        Task.FromResult<IUcOfficeUser>(Users.FirstOrDefault(user => string.Equals(
            searchType == SearchType.Email ? user.Email : user.JabberId, searchValue, StringComparison.OrdinalIgnoreCase)));

    public object GetAvatar(string jabberId) => Avatars.GetValueOrDefault(jabberId);

    public void PlaceCall(string phoneNumber) => Actions.Add($"call {phoneNumber}");

    public void ShowChatSession(string jabberId) => Actions.Add($"chat {jabberId}");

    public Task CreateMultiUserChatSessionAsync(string subject, List<string> jabberIds)
    {
        Actions.Add($"group chat {string.Join(" ", jabberIds)}");
        return Task.CompletedTask;
    }
}

internal class TestUser : IUcOfficeUser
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
}
