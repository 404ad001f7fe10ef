/*
 * Presents a connection state to Office as a COM Lync client, driven by the integration layer
 * rather than by Office itself. UpdateConnectionStateAsync passes a bool to SetConnectionState,
 * which stores the old and new client states and the change flags in shared fields.
 * UpdateConnectionStatesAsync then reads those flags to load or refresh the self contact by jabber
 * id, to push the connected state to the contact manager and to decide whether OnStateChanged is
 * raised. The two steps must run in that order, since the second step only reads what the first
 * stored.
 */
using Microsoft.Office.Uc;
using NLog;
using SolvaRia.IMProvider.EventData;
using SolvaRia.IMProvider.Interfaces;
using SolvaRia.Utils.Utils;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SolvaRia.IMProvider;

[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(_ILyncClientEvents))]
[ComVisible(true)]
public class UcLyncClient : LyncClient, ILyncClient
{
    private readonly Logger _logger;
    private readonly UcOfficeIntegration _ucOfficeIntegration;
    private readonly UcOfficeContactManager _contactManager;
    /// <summary>
    /// Null until the first connection loads the self contact from the server, so Uri and Self
    /// return null until then.
    /// </summary>
    private UcSelf _self;
    private ClientState _oldClientState;
    private ClientState _newClientState;
    private bool _isConnected;
    /// <summary>
    /// Set to true by the first connected update and never cleared in this code, so once connected
    /// the derived client state stays SignedIn.
    /// </summary>
    private bool _wasConnected;
    /// <summary>
    /// The change flags are set by SetConnectionState and read by the two update methods below.
    /// Each update overwrites them, so they describe only the latest call.
    /// </summary>
    private bool _isConnectedChanged;
    private bool _wasConnectedChanged;

    public event _ILyncClientEvents_OnStateChangedEventHandler OnStateChanged;
    public event _ILyncClientEvents_OnNotificationReceivedEventHandler OnNotificationReceived;
    public event _ILyncClientEvents_OnCredentialRequestedEventHandler OnCredentialRequested;
    public event _ILyncClientEvents_OnSignInDelayedEventHandler OnSignInDelayed;
    public event _ILyncClientEvents_OnCapabilitiesChangedEventHandler OnCapabilitiesChanged;
    public event _ILyncClientEvents_OnDelegatorClientAddedEventHandler OnDelegatorClientAdded;
    public event _ILyncClientEvents_OnDelegatorClientRemovedEventHandler OnDelegatorClientRemoved;

    public ConversationManager ConversationManager { get; }
    public ClientSettings Settings { get; }
    public ConferenceScheduler ConferenceScheduler { get; }
    public SignInConfiguration SignInConfiguration { get; }
    public LyncClientCapabilityTypes Capabilities { get; }
    public DeviceManager DeviceManager { get; }
    public DelegatorClient[] DelegatorClients { get; }
    public Utilities Utilities { get; }
    public bool InSuppressedMode { get; }
    public RoomManager RoomManager { get; }

    public ClientType Type => ClientType.LyncClient; 
    public ClientState State => ClientState.SignedIn; 

    public string Uri => Self?.Contact.Uri;
    public Self Self => _self;
    public ContactManager ContactManager => _contactManager;
    /// <summary>
    /// Returns the same instance as ContactManager.
    /// </summary>
    public ContactManager PrivateContactManager => _contactManager;
    private string XmppDomain => _ucOfficeIntegration.XmppDomain;
    private string LoginId => _ucOfficeIntegration.LoginId;
        
    internal UcLyncClient(UcOfficeIntegration ucOfficeIntegration)
    {
        _logger = NLogConfigurator.GetLogger4CurrentClass();
        _ucOfficeIntegration = ucOfficeIntegration;
            
        _contactManager = new UcOfficeContactManager(ucOfficeIntegration);
        ConversationManager = new UcOfficeConversationManager();
        Settings = new UcOfficeClientSettings();
    }
        
    public AsynchronousOperation SignIn(string userUri = "0", string domainAndUsername = "0", string password = "0", object communicatorClientCallback = null, object state = null)
    {
        throw new NotImplementedException();
    }

    public AsynchronousOperation SignOut(object communicatorClientCallback = null, object state = null)
    {
        throw new NotImplementedException();
    }

    public ApplicationRegistration CreateApplicationRegistration(string appGuid, string appName)
    {
        throw new NotImplementedException();
    }

    public AsynchronousOperation Initialize(string clientName, string version = "0", string clientShortName = "0", string clientNameAbbreviation = "0", string clientLongName = "0", SupportedFeatures supportedFeatures = SupportedFeatures.SupportedFeature_All, object communicatorClientCallback = null, object state = null)
    {
        throw new NotImplementedException();
    }

    public AsynchronousOperation Shutdown(object communicatorClientCallback = null, object state = null)
    {
        throw new NotImplementedException();
    }

    internal async Task UpdateConnectionStateAsync(bool isConnected)
    {
        // The login id and the XMPP domain are both needed to build the jabber id for the self
        // contact. Without either one the update is dropped and no state changes.
        if (string.IsNullOrEmpty(LoginId)) {
            return;
        }

        if (string.IsNullOrEmpty(XmppDomain)) {
            return;
        }

        SetConnectionState(isConnected);
        await UpdateConnectionStatesAsync();
    }

    internal void UpdateUcOfficeContact(IUcOfficeUser ucOfficeUser)
    {
        _contactManager.UpdateUcOfficeContact(ucOfficeUser);
    }
        
    internal void CleanUp()
    {
        _contactManager.CleanUp();
    }

    private void SetConnectionState(bool isConnected)
    {
        // Trace from a fresh object: true gives Old SignedOut, New SignedIn and sets both flags. A
        // later false gives Old SignedIn, New SignedIn and again sets both flags, because
        // _wasConnected stays true. A true after that sets only _isConnectedChanged.
        _oldClientState = _isConnected || _wasConnected ? ClientState.SignedIn : ClientState.SignedOut;
        _isConnectedChanged = _isConnected != isConnected;
        _wasConnectedChanged = _wasConnected != isConnected;
        _isConnected = isConnected;
        if (isConnected) {
            _wasConnected = true;
        }
        _newClientState = _isConnected || _wasConnected ? ClientState.SignedIn : ClientState.SignedOut;
    }

    private async Task UpdateConnectionStatesAsync()
    {
        try {
            // Only a move into the connected state loads or refreshes the self contact. Repeating
            // true, or going to false, does not.
            if (_isConnectedChanged && _isConnected) {
                await RefreshContactSearchResultAsync();
            }
            // Nothing is pushed or raised when neither flag changed, for example on a second false
            // in a row.
            if (_isConnectedChanged == false && _wasConnectedChanged == false) {
                return;
            }

            await InvokeOnStateChangedHandlersIfRequiredAsync();
        }
        catch (Exception) {
            //no op, called from the controller (not the office application) when changing the connection state, this can result in exceptions when missing light connectivity.
        }
    }

    private async Task RefreshContactSearchResultAsync()
    {
        string jabberId = $"{LoginId}@{XmppDomain}";
        UcOfficeContact fromServerContact = await _contactManager.GetContactByJabberIdFromServerAsync(jabberId, true) as UcOfficeContact;
        // The first load builds the self wrapper from the server result. That result is null if
        // the lookup does not return a UcOfficeContact.
        if (_self == null) {
            _self = new UcSelf(fromServerContact);
        }
        else {
            // Later connections still query the server, but they then refresh the existing self
            // contact rather than the one just fetched.
            fromServerContact = _self.Contact as UcOfficeContact;
            await _contactManager.RefreshContactSearchResultAsync(fromServerContact);
        }
    }

    private async Task InvokeOnStateChangedHandlersIfRequiredAsync()
    {
        try {
            // With no subscribers, the contact manager is not told about the connection change
            // either.
            if (OnStateChanged == null) {
                return;
            }

            if (_isConnectedChanged) {
                await _contactManager.SetClientConnectedStateAsync(_isConnected);
            }

            // The event fires only when _isConnectedChanged is set and _wasConnectedChanged is
            // not. By the trace above, that means a reconnect after the first connection; the
            // first connect and every disconnect return here.
            if (_wasConnectedChanged) {
                return;
            }

            InvokeOnStateChangedHandlers();
        }
        catch (System.Reflection.TargetException) {
            //exception when the Office program was already closed (sending states from the update controller, which will run even if Office was closed.)
            _logger.Debug("Sending ConnectionStateChanged event to Office failed. Maybe the Office application has been terminated already.");
        }
        catch (Exception e) {
            // Any other failure is logged at Info and not rethrown, so the caller's update still
            // completes.
            _logger.Info(e, "Sending ConnectionStateChanged event to Office failed. Maybe the Office application has been terminated already.");
        }
    }

    private void InvokeOnStateChangedHandlers()
    {
        UcClientStateChangedEventData eventData = new UcClientStateChangedEventData(_oldClientState, _newClientState);
        // ReSharper disable once PossibleNullReferenceException
        foreach (var eventHandler in OnStateChanged.GetInvocationList()) {
            if (eventHandler is _ILyncClientEvents_OnStateChangedEventHandler updateEventHandler) {
                updateEventHandler(this, eventData);
            }
        }
    }
}
