using Microsoft.Office.Uc;
using NLog;
using SolvaRia.IMProvider.EventData;
using SolvaRia.IMProvider.Interfaces;
using SolvaRia.IMProvider.Models;
using SolvaRia.Utils.Utils;
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SolvaRia.IMProvider;

/// <summary>
/// Holds the contacts handed to Office by JabberId, ignoring case, and fetches unknown ones from
/// the server.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeContactManager : ContactManager
{
    private const string SipPrefix = "sip:";

    private readonly Logger _logger;
    private readonly UcOfficeIntegration _ucOfficeIntegration;
    private readonly ConcurrentDictionary<string, UcOfficeContact> _contacts =
        new ConcurrentDictionary<string, UcOfficeContact>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Set by the loading program; contacts and endpoints offer IM only while it is true.
    /// </summary>
    public static bool IsInstantMessagingEnabled { get; set; }

    /// <summary>
    /// How long CleanUp keeps a contact that nobody subscribes to.
    /// </summary>
    public static TimeSpan ContactRetentionTime { get; set; } = TimeSpan.FromMinutes(30);

    public event _IContactManagerEvents_OnSearchProviderStateChangedEventHandler OnSearchProviderStateChanged;

    internal UcOfficeContactManager(UcOfficeIntegration ucOfficeIntegration)
    {
        _logger = NLogConfigurator.GetLogger4CurrentClass();
        _ucOfficeIntegration = ucOfficeIntegration;
    }

    /// <summary>
    /// A held contact, else the one the server finds; null when the server knows nobody.
    /// </summary>
    public Contact GetContactByUri(string contactUri)
    {
        string jabberId = StripSipPrefix(contactUri);
        if (_contacts.TryGetValue(jabberId, out UcOfficeContact contact)) {
            return contact;
        }
        return GetContactByJabberIdFromServerAsync(jabberId, true).GetAwaiter().GetResult();
    }

    public ContactSubscription CreateSubscription()
    {
        return new UcOfficeContactSubscription();
    }

    /// <summary>
    /// Searches the server for an email address and reports the contact, or null, to the callback.
    /// </summary>
    public AsynchronousOperation Lookup(string lookupString, object contactsAndGroupsCallback, object state)
    {
        UcOfficeAsyncOperation operation = new UcOfficeAsyncOperation(state);
        _ = LookupAsync(StripSipPrefix(lookupString), contactsAndGroupsCallback, operation);
        return operation;
    }

    internal async Task<Contact> GetContactByJabberIdFromServerAsync(string jabberId, bool isRefresh)
    {
        IUcOfficeUser user = await _ucOfficeIntegration.SearchUserAsync(jabberId, SearchType.JabberId);
        return user == null ? null : HoldContact(user, isRefresh);
    }

    internal async Task RefreshContactSearchResultAsync(UcOfficeContact contact)
    {
        IUcOfficeUser user = await _ucOfficeIntegration.SearchUserAsync(contact.JabberId, SearchType.JabberId);
        if (user != null) {
            contact.Update(user, true);
        }
    }

    /// <summary>
    /// A user that no held contact matches is ignored.
    /// </summary>
    internal void UpdateUcOfficeContact(IUcOfficeUser ucOfficeUser)
    {
        if (_contacts.TryGetValue(ucOfficeUser.JabberId, out UcOfficeContact contact)) {
            contact.Update(ucOfficeUser, false);
        }
    }

    /// <summary>
    /// Tells Office whether the search works, and on connect refreshes every held contact.
    /// </summary>
    internal async Task SetClientConnectedStateAsync(bool isConnected)
    {
        OnSearchProviderStateChanged?.Invoke(this, new UcOfficeSearchProviderStateChangedEventData(isConnected
            ? SearchProviderStatusType.SearchProviderStateWorking
            : SearchProviderStatusType.SearchProviderStateNotWorking));
        if (isConnected == false) {
            return;
        }
        foreach (UcOfficeContact contact in _contacts.Values) {
            await RefreshContactSearchResultAsync(contact);
        }
    }

    /// <summary>
    /// Drops the contacts that nobody subscribes to and that were last refreshed or unsubscribed
    /// longer than ContactRetentionTime ago.
    /// </summary>
    internal void CleanUp()
    {
        foreach (var (jabberId, contact) in _contacts) {
            if (contact.IsSubscribed == false && DateTime.Now - contact.UnSubscriptionTimestamp > ContactRetentionTime) {
                _contacts.TryRemove(jabberId, out _);
            }
        }
    }

    private async Task LookupAsync(string email, object callback, UcOfficeAsyncOperation operation)
    {
        IUcOfficeUser user = await _ucOfficeIntegration.SearchUserAsync(email, SearchType.Email);
        UcOfficeContact contact = user == null ? null : HoldContact(user, true);
        operation.IsSucceeded = contact != null;
        operation.IsCompleted = true;
        (callback as IContactManagerCallback)?.OnLookup(this, contact, operation);
    }

    private UcOfficeContact HoldContact(IUcOfficeUser user, bool isRefresh)
    {
        if (_contacts.TryGetValue(user.JabberId, out UcOfficeContact contact)) {
            contact.Update(user, isRefresh);
            return contact;
        }
        _logger.Trace($"New contact: {user.JabberId}");
        return _contacts.GetOrAdd(user.JabberId, _ => new UcOfficeContact(user, _ucOfficeIntegration));
    }

    private static string StripSipPrefix(string uri) =>
        uri.StartsWith(SipPrefix, StringComparison.OrdinalIgnoreCase) ? uri.Substring(SipPrefix.Length) : uri;
}
