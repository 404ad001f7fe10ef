using Microsoft.Office.Uc;
using SolvaRia.IMProvider.Models;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Xunit;
using static Microsoft.Office.Uc.ContactInformationType;

namespace SolvaRia.IMProvider.Tests;

/// <summary>
/// Office's and the loading program's jobs, through UcOfficeIntegration as they reach it.
/// </summary>
public class UcOfficeIntegrationTests
{
    private const string Version = "15.0.0.0";

    private readonly TestController _controller = new();
    private readonly UcOfficeIntegration _integration;
    private readonly LyncClient _client;

    public UcOfficeIntegrationTests()
    {
        _controller.Users.Add(new TestUser { Id = "1", JabberId = "alice@example.org", Name = "Alice" });
        _controller.Users.Add(Bob(TelephonyAvailability.Busy));
        _controller.Users.Add(new TestUser
        {
            Id = "3", JabberId = "carol@example.org", Name = "Carol", DoNotDisturb = true,
            TelephonyAvailability = TelephonyAvailability.Free, ChatAvailability = ChatAvailability.Free
        });
        _integration = new UcOfficeIntegration(_controller);
        _client = (LyncClient)_integration.GetInterface(Version, OIInterface.oiInterfaceILyncClient);
    }

    private static TestUser Bob(TelephonyAvailability telephonyAvailability) => new()
    {
        Id = "2", JabberId = "bob@example.org", Name = "Bob", Email = "bob@mail.example.org",
        InternalPhone = "201", Phone = "030 100", Phone2 = "030 200", MobilePhone = "0170 300", HomePhone = "030 400",
        TelephonyAvailability = telephonyAvailability, ChatAvailability = ChatAvailability.Away
    };

    [Fact]
    public void OfficeHandshakeAcceptsVersion15AndGivesBothInterfaces()
    {
        Assert.Equal("<authenticationinfo>", _integration.GetAuthenticationInfo(Version));
        Assert.Null(_integration.GetAuthenticationInfo("14.0.0.0"));
        Assert.NotNull(_client);
        Assert.IsAssignableFrom<IAutomation>(_integration.GetInterface(Version, OIInterface.oiInterfaceIAutomation));
        Assert.Equal(OIFeature.oiFeaturePictures, _integration.GetSupportedFeatures(Version));
    }

    [Fact]
    public async Task ConnectingBuildsTheSelfContactAndReconnectingRaisesTheStateChange()
    {
        var states = new List<string>();
        _client.OnStateChanged += (_, data) => states.Add($"{data.OldState}->{data.NewState}");
        var statuses = new List<SearchProviderStatusType>();
        _client.ContactManager.OnSearchProviderStateChanged += (_, data) => statuses.Add(data.NewStatus);

        await _integration.UpdateConnectionStateAsync(true);
        Assert.Equal("sip:alice@example.org", _client.Uri);
        Assert.Equal("Alice", _client.Self.Contact.GetContactInformation(ciDisplayName));
        await _integration.UpdateConnectionStateAsync(true);
        await _integration.UpdateConnectionStateAsync(false);
        Assert.Empty(states);

        var bob = _client.ContactManager.GetContactByUri("sip:bob@example.org");
        _controller.Users[1] = Bob(TelephonyAvailability.Free);
        await _integration.UpdateConnectionStateAsync(true);
        Assert.Equal(new[] { "SignedIn->SignedIn" }, states);
        Assert.Equal(ClientState.SignedIn, _client.State);
        Assert.Equal(new[] { SearchProviderStatusType.SearchProviderStateWorking, SearchProviderStatusType.SearchProviderStateNotWorking,
            SearchProviderStatusType.SearchProviderStateWorking }, statuses);
        Assert.Equal(ContactAvailability.ucAvailabilityFree, bob.GetContactInformation(ciAvailability));
    }

    [Fact]
    public async Task ConnectingWithoutLoginIdBuildsNoSelf()
    {
        _controller.LoginId = "";
        await _integration.UpdateConnectionStateAsync(true);
        Assert.Null(_client.Self);
    }

    [Fact]
    public void BatchGetContactInformationGivesPresencePhonesAndAddresses()
    {
        var types = new[] { ciAvailability, ciActivity, ciInstantMessageAddresses, ciEndpointInformation, ciPhoneNumberMobile };
        var bob = _client.ContactManager.GetContactByUri("sip:BOB@example.org").BatchGetContactInformation(types);
        var carol = _client.ContactManager.GetContactByUri("carol@example.org").BatchGetContactInformation(types);

        Assert.Equal(types, bob.Keys);
        Assert.Equal(ContactAvailability.ucAvailabilityBusy, bob[ciAvailability]);
        Assert.Equal("Away", bob[ciActivity]);
        Assert.Equal(new[] { "bob@example.org" }, bob[ciInstantMessageAddresses]);
        Assert.Equal("0170 300", bob[ciPhoneNumberMobile]);
        Assert.Equal(new[] { "ceWork 201", "ceMobile 0170 300", "ceWork 030 100", "ceOther 030 200", "ceHome 030 400" },
            ((ContactEndpoint[])bob[ciEndpointInformation]).Select(endpoint => $"{endpoint.Type} {endpoint.DisplayName}"));
        Assert.Equal(ContactAvailability.ucAvailabilityDoNotDisturb, carol[ciAvailability]);
        Assert.Equal("Free", carol[ciActivity]);
        Assert.Empty((ContactEndpoint[])carol[ciEndpointInformation]);
        Assert.Null(_client.ContactManager.GetContactByUri("sip:nobody@example.org"));
    }

    [Fact]
    public void AnUpdateFromTheLoadingProgramReachesOnContactInformationChanged()
    {
        var bob = _client.ContactManager.GetContactByUri("sip:bob@example.org");
        var seen = new List<string>();
        bob.OnContactInformationChanged += (source, data) =>
            seen.Add($"{data.ChangedContactInformation.Contains(Availability)} {source.GetContactInformation(ciAvailability)}");

        _integration.UpdateUcOfficeContact(new TestUser { JabberId = "someone@example.org", DoNotDisturb = true });
        _integration.UpdateUcOfficeContact(new TestUser { JabberId = "Bob@example.org", DoNotDisturb = true });

        Assert.Equal(new[] { "True ucAvailabilityDoNotDisturb" }, seen);
    }

    [Fact]
    public void StartConversationOpensChatsAndPlacesCalls()
    {
        var automation = (IAutomation)_integration.GetInterface(Version, OIInterface.oiInterfaceIAutomation);
        string[] bob = { "sip:bob@example.org" };

        Assert.NotNull(automation.StartConversation(AutomationModalities.AutomationModality_IM, bob, null, null));
        automation.StartConversation(AutomationModalities.AutomationModality_IM,
            new[] { "sip:bob@example.org", "sip:nobody@example.org", "sip:carol@example.org" }, null, null);
        automation.StartConversation(AutomationModalities.AutomationModality_PhoneAudio, bob,
            new[] { AutomationModalitySettings.AutomationModality_PhoneNumber }, new object[] { "+49 30 555" });
        automation.StartConversation(AutomationModalities.AutomationModality_AudioVideo, bob,
            Array.Empty<AutomationModalitySettings>(), Array.Empty<object>());
        automation.StartConversation(AutomationModalities.AutomationModality_PhoneAudio, new[] { "sip:carol@example.org" }, null, null);

        Assert.Equal(new[] { "chat bob@example.org", "group chat bob@example.org carol@example.org", "call +49 30 555", "call 201" },
            _controller.Actions);
        Assert.Null(automation.StartConversation(AutomationModalities.AutomationModality_IM, Array.Empty<string>(), null, null));
    }

    [Fact]
    public void CleanUpKeepsSubscribedAndRecentContactsAndDropsUnsubscribedOnes()
    {
        var manager = _client.ContactManager;
        var bob = manager.GetContactByUri("sip:bob@example.org");
        var carol = manager.GetContactByUri("sip:carol@example.org");
        var subscription = manager.CreateSubscription();
        subscription.AddContact(bob);
        subscription.Subscribe(ContactSubscriptionRefreshRate.ContactSubscriptionRefreshRateHigh, new[] { ciAvailability });

        _integration.CleanUp();
        Assert.Same(carol, manager.GetContactByUri("sip:carol@example.org"));
        try
        {
            UcOfficeContactManager.ContactRetentionTime = TimeSpan.Zero;
            _integration.CleanUp();
            Assert.Same(bob, manager.GetContactByUri("sip:bob@example.org"));
            subscription.Unsubscribe();
            _integration.CleanUp();
        }
        finally
        {
            UcOfficeContactManager.ContactRetentionTime = TimeSpan.FromMinutes(30);
        }
        _controller.Users[1] = Bob(TelephonyAvailability.Free);
        var fromServer = manager.GetContactByUri("sip:bob@example.org");
        Assert.NotSame(bob, fromServer);
        Assert.Equal(ContactAvailability.ucAvailabilityFree, fromServer.GetContactInformation(ciAvailability));
    }

    [Fact]
    public void LookupReportsAKnownAndAnUnknownEmailToTheCallback()
    {
        var callback = new LookupCallback();
        var manager = _client.ContactManager;

        var found = manager.Lookup("sip:BOB@mail.example.org", callback, "state");
        Assert.True(found.IsCompleted && found.IsSucceeded);
        Assert.Equal("state", found.AsyncState);
        Assert.Same(found, callback.Operation);
        Assert.Same(manager.GetContactByUri("sip:bob@example.org"), callback.Result);

        var missing = manager.Lookup("nobody@mail.example.org", callback, null);
        Assert.True(missing.IsCompleted);
        Assert.False(missing.IsSucceeded);
        Assert.Same(missing, callback.Operation);
        Assert.Null(callback.Result);
    }

    [Fact]
    public void ThePhotoIsAStreamOfTheAvatarsBytes()
    {
        byte[] avatar = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        _controller.Avatars["bob@example.org"] = avatar;

        var photo = (IStream)_client.ContactManager.GetContactByUri("sip:bob@example.org").GetContactInformation(ciPhotoBitmap);
        photo.Stat(out STATSTG stat, 0);
        var buffer = new byte[stat.cbSize];
        IntPtr read = Marshal.AllocHGlobal(sizeof(int));
        try
        {
            photo.Read(buffer, buffer.Length, read);
            Assert.Equal(avatar.Length, Marshal.ReadInt32(read));
        }
        finally
        {
            Marshal.FreeHGlobal(read);
        }
        Assert.Equal(avatar, buffer);
        Assert.Null(_client.ContactManager.GetContactByUri("sip:carol@example.org").GetContactInformation(ciPhotoBitmap));
    }

    private class LookupCallback : IContactManagerCallback
    {
        public object Result { get; private set; }
        public AsynchronousOperation Operation { get; private set; }

        public void OnLookup(ContactManager source, object lookupResult, AsynchronousOperation asyncOperation)
        {
            Result = lookupResult;
            Operation = asyncOperation;
        }
    }
}
