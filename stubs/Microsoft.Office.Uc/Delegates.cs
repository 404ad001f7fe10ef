// Stand-in for Office's UC type library (Microsoft.Office.Uc), which no registry serves: the event
// handlers, each taking the event's source and its data.
namespace Microsoft.Office.Uc;

public delegate void _IContactEvents_OnContactInformationChangedEventHandler(Contact source, ContactInformationChangedEventData eventData);
public delegate void _IContactEvents_OnSettingChangedEventHandler(Contact source, object eventData);
public delegate void _IContactEvents_OnUriChangedEventHandler(Contact source, object eventData);

public delegate void _IContactManagerEvents_OnSearchProviderStateChangedEventHandler(ContactManager source, SearchProviderStateChangedEventData eventData);

public delegate void _ILyncClientEvents_OnStateChangedEventHandler(LyncClient source, ClientStateChangedEventData eventData);
public delegate void _ILyncClientEvents_OnNotificationReceivedEventHandler(LyncClient source, object eventData);
public delegate void _ILyncClientEvents_OnCredentialRequestedEventHandler(LyncClient source, object eventData);
public delegate void _ILyncClientEvents_OnSignInDelayedEventHandler(LyncClient source, object eventData);
public delegate void _ILyncClientEvents_OnCapabilitiesChangedEventHandler(LyncClient source, object eventData);
public delegate void _ILyncClientEvents_OnDelegatorClientAddedEventHandler(LyncClient source, object eventData);
public delegate void _ILyncClientEvents_OnDelegatorClientRemovedEventHandler(LyncClient source, object eventData);

public delegate void _ISelfEvents_OnPhonesChangedEventHandler(Self source, object eventData);
public delegate void _ISelfEvents_OnResiliencyModeChangedEventHandler(Self source, object eventData);

public delegate void _IClientSettingsEvents_OnSettingChangedEventHandler(ClientSettings source, object eventData);
