// Stand-in for Office's UC type library (Microsoft.Office.Uc), which no registry serves: the
// interfaces, with only the members that the module, its tests and its example call through them.
namespace Microsoft.Office.Uc;

public interface IUCOfficeIntegration
{
    string GetAuthenticationInfo(string version);
    object GetInterface(string version, OIInterface @interface);
    OIFeature GetSupportedFeatures(string version);
}

public interface ILyncClient
{
    ClientState State { get; }
    string Uri { get; }
    Self Self { get; }
    ContactManager ContactManager { get; }
    ClientSettings Settings { get; }
}

public interface _ILyncClientEvents_Event
{
    event _ILyncClientEvents_OnStateChangedEventHandler OnStateChanged;
}

public interface LyncClient : ILyncClient, _ILyncClientEvents_Event { }

public interface ISelf
{
    Contact Contact { get; }
    AlertLevel GetAlertLevelForNotification(string senderIdentity, NotificationTypes notificationTypes, NotificationUrgencyType notificationUrgency);
}

public interface Self : ISelf { }

public interface _IContactEvents_Event
{
    event _IContactEvents_OnContactInformationChangedEventHandler OnContactInformationChanged;
}

public interface Contact : _IContactEvents_Event
{
    string Uri { get; }
    object GetContactInformation(ContactInformationType contactInformationType);
    ContactInformationDictionary BatchGetContactInformation(ContactInformationType[] contactInformationTypes);
    bool CanStart(ModalityTypes modalityTypes);
}

public interface ContactManager
{
    event _IContactManagerEvents_OnSearchProviderStateChangedEventHandler OnSearchProviderStateChanged;
    Contact GetContactByUri(string contactUri);
    ContactSubscription CreateSubscription();
    AsynchronousOperation Lookup(string lookupString, object contactsAndGroupsCallback, object state);
}

/// <summary>
/// What Office hands to ContactManager.Lookup as its callback.
/// </summary>
public interface IContactManagerCallback
{
    void OnLookup(ContactManager source, object lookupResult, AsynchronousOperation asyncOperation);
}

public interface ContactSubscription
{
    void AddContact(Contact contact);
    void Subscribe(ContactSubscriptionRefreshRate refreshRate, ContactInformationType[] contactInformationTypes);
    void Unsubscribe();
}

public interface ContactInformationDictionary
{
    ContactInformationType[] Keys { get; }
    object this[ContactInformationType key] { get; }
}

public interface ContactSettingDictionary { }

public interface ContactEndpoint
{
    ContactEndpointType Type { get; }
    string DisplayName { get; }
}

public interface AlertLevel
{
    bool NotificationEnabled { get; }
    AlertPrivacyType LevelOfPrivacy { get; }
    AlertModeTypes AlertModes { get; }
}

public interface AsynchronousOperation
{
    bool IsCompleted { get; }
    bool IsSucceeded { get; }
    object AsyncState { get; }
}

public interface IAutomation
{
    ConversationWindow StartConversation(AutomationModalities conversationModes, string[] participantUris,
        AutomationModalitySettings[] contextTypes, object[] contextDatas);
}

public interface ClientSettings
{
    object this[ClientSettingsType settingType] { get; }
}

public interface ClientStateChangedEventData
{
    ClientState OldState { get; }
    ClientState NewState { get; }
}

public interface ContactInformationChangedEventData
{
    ContactInformationType[] ChangedContactInformation { get; }
}

public interface SearchProviderStateChangedEventData
{
    SearchProviderStatusType NewStatus { get; }
    SearchProviders Provider { get; }
}

public interface ConversationManager { }
public interface ConversationWindow { }
public interface Conversation { }
public interface ConferenceScheduler { }
public interface SignInConfiguration { }
public interface DeviceManager { }
public interface DelegatorClient { }
public interface Utilities { }
public interface RoomManager { }
public interface Phone { }
public interface AccessPermission { }
public interface Group { }
public interface GroupCollection { }
public interface ApplicationRegistration { }

public interface _IContactEvents { }
public interface _ILyncClientEvents { }
public interface _ISelfEvents { }
public interface _IClientSettingsEvents { }
