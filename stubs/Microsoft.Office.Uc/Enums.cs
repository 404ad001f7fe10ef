// Stand-in for Office's UC type library (Microsoft.Office.Uc), which no registry serves: the enums,
// with only the values that the module, its tests and its example use.
using System;

namespace Microsoft.Office.Uc;

public enum ContactInformationType
{
    Invalid = -1,
    ciAvailability,
    ciActivity,
    ciActivityExtended,
    ciDisplayName,
    ciInstantMessageAddresses,
    ciInstantMessageAddressesForRouting,
    ciEmailAddress,
    ciEmailAddressDictionary,
    ciPhotoBitmap,
    ciNoteType,
    ciIsMaxedOutOnGroups,
    ciGroupMembershipCount,
    ciIsProfilePictureSyncDisabled,
    ciIsInAddedState,
    ciEndpointInformation,
    ciFederatedConnectionType,
    ciFuturesCapability,
    ciCapabilities,
    ciContactType,
    ciPhoneNumberWork,
    ciPhoneNumberHome,
    ciPhoneNumberMobile,
    ciPhoneNumberOther,
    ciNote,
    Location,
    ContactOffHours,
    Availability = ciAvailability,
    ActivityId = ciActivity
}

public enum ContactSetting { Invalid = -1 }

public enum ClientState { None, SignedIn, SignedOut }

public enum ClientType { LyncClient }

public enum SupportedFeatures { SupportedFeature_All }

public enum LyncClientCapabilityTypes { }

public enum AlertPrivacyType { AlertPrivacy_PhoneAlert }

public enum AlertModeTypes { AlertMode_All }

public enum AutomationModalities { AutomationModality_AudioVideo, AutomationModality_PhoneAudio, AutomationModality_IM }

public enum AutomationModalitySettings { AutomationModality_PhoneNumber }

public enum ModalityTypes { ucModalityInstantMessage, ucModalityAudioVideo }

public enum ContactEndpointType { ceWork, ceMobile, ceOther, ceHome }

public enum ContactAvailability
{
    ucAvailabilityNone,
    ucAvailabilityFree,
    ucAvailabilityBusy,
    ucAvailabilityDoNotDisturb,
    ucAvailabilityOffline
}

[Flags]
public enum ContactCapabilities
{
    ccAudio = 1,
    ccDestinationEmail = 2,
    ccIncomingReply = 4,
    ccIncomingTransferToGroup = 8,
    ccIncomingTransferToVoicemail = 16
}

public enum UnifiedCommunicationType { ucUnifiedCommunicationEnabled }

public enum DefaultNoteType { ntNone }

public enum ContactType { ctOfficeUser }

public enum SearchProviderStatusType { SearchProviderStateWorking, SearchProviderStateNotWorking }

public enum SearchProviders { Skype }

public enum ClientSettingsType { }

public enum NotificationTypes { }

public enum NotificationUrgencyType { }

public enum ContactSubscriptionRefreshRate { ContactSubscriptionRefreshRateHigh }

public enum OIInterface { oiInterfaceILyncClient = 1, oiInterfaceIAutomation = 2 }

[Flags]
public enum OIFeature { oiFeaturePictures = 2 }
