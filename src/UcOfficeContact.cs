/*
 * Presents one user record to the Office UC interop layer as a COM-visible contact that is queried
 * by information type. The constructor calls Update with a refresh, which stores the user,
 * rebuilds the instant-messaging address list and the phone endpoints, and raises
 * OnContactInformationChanged. Later Update calls without a refresh only swap the user object, so
 * most values change but the address list and endpoints stay as they were. GetContactInformation
 * and BatchGetContactInformation compute each value on request from the current user. A counter
 * driven by AddSubscription and RemoveSubscription tracks subscriptions and stamps the time of
 * each unsubscription.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Uc;
using NLog;
using SolvaRia.IMProvider.Dictionaries;
using SolvaRia.IMProvider.EventData;
using static SolvaRia.Utils.Utils.NLogConfigurator;
using ContactEndpoint = Microsoft.Office.Uc.ContactEndpoint;
using ContactEndpointType = Microsoft.Office.Uc.ContactEndpointType;

namespace SolvaRia.IMProvider
{
    /// <summary>
    /// Exposes the class to COM without a generated class interface, and publishes its events
    /// through the _IContactEvents source interface so that COM clients can sink them.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(_IContactEvents))]
    public class UcOfficeContact : Contact, _IContactEvents_Event
    {
        #region Members

        private readonly UcOfficeIntegration _ucOfficeIntegration;
        private readonly Logger _logger;

        /// <summary>
        /// Filled only by SetContactEndpoints on a refreshing Update, in that method's fixed order.
        /// </summary>
        private readonly List<UcOfficeContactEndpoint> _contactEndpoints;
        /// <summary>
        /// One event-data instance is reused for every change notification instead of a new one per
        /// raise.
        /// </summary>
        private readonly UcContactInformationChangedEventData _changedData;

        /// <summary>
        /// Current user record; the property getters tolerate null here and return null or an empty
        /// string.
        /// </summary>
        private Interfaces.IUcOfficeUser _ucOfficeUser;
        /// <summary>
        /// Replaced only on a refreshing Update, and then it holds a single entry, the user's
        /// JabberId.
        /// </summary>
        private List<string> _instantMessagingAddresses;

        /// <summary>
        /// Active subscription count, changed through Interlocked; IsSubscribed reads it as greater
        /// than zero.
        /// </summary>
        private int _subscriptionCounter;
        #endregion

        #region Events

        public event _IContactEvents_OnContactInformationChangedEventHandler OnContactInformationChanged;
        /// <summary>
        /// Calls each handler separately and swallows its exceptions, so a throwing subscriber does
        /// not stop the rest from being notified; entries of any other delegate type are skipped.
        /// </summary>
        private void InvokeOnContactInformationChanged()
        {
            if (OnContactInformationChanged == null)
                return;

            try
            {
                foreach (var d in OnContactInformationChanged.GetInvocationList())
                    try
                    {
                        if (d is not _IContactEvents_OnContactInformationChangedEventHandler cb)
                            continue;

                        cb.Invoke(this, _changedData);
                    }
                    catch (Exception)
                    {
                        // noop
                    }
            }
            catch (Exception)
            {
                // noop
            }
        }

        public event _IContactEvents_OnSettingChangedEventHandler OnSettingChanged;

        public event _IContactEvents_OnUriChangedEventHandler OnUriChanged;

        #endregion

        #region Properties

        public ContactManager ContactManager { get; }
        /// <summary>
        /// Always null, so no custom groups are exposed.
        /// </summary>
        public GroupCollection CustomGroups => null;

        public ContactSettingDictionary Settings { get; } = new UcOfficeContactSettingDictionary();
        public UnifiedCommunicationType UnifiedCommunicationType => UnifiedCommunicationType.ucUnifiedCommunicationEnabled;
        public string Id => _ucOfficeUser?.Id;
        public string Email => _ucOfficeUser?.Email;
        public string JabberId => _ucOfficeUser?.JabberId;
        public string Name => _ucOfficeUser?.Name;
        /// <summary>
        /// Prefixes the JabberId, so "a@b" becomes "sip:a@b"; with no user or an empty JabberId the
        /// result is an empty string.
        /// </summary>
        public string Uri => string.IsNullOrEmpty(JabberId) ? string.Empty : $"sip:{JabberId}";
        internal bool IsSubscribed => _subscriptionCounter > 0;
        /// <summary>
        /// Set to the current time on each refreshing Update and on every successful
        /// RemoveSubscription.
        /// </summary>
        internal DateTime UnSubscriptionTimestamp { get; private set; }
        /// <summary>
        /// Returns the first non-empty number in the order internal, phone, phone2, mobile, home;
        /// for example, an empty internal number with Phone "123" and MobilePhone "456" gives
        /// "123". This differs from the endpoint order, where the mobile number comes before Phone.
        /// </summary>
        internal string PrimaryPhoneNumber
        {
            get
            {
                if (_ucOfficeUser == null)
                    return string.Empty;

                if (!string.IsNullOrEmpty(_ucOfficeUser.InternalPhone))
                    return _ucOfficeUser.InternalPhone;

                if (!string.IsNullOrEmpty(_ucOfficeUser.Phone))
                    return _ucOfficeUser.Phone;

                if (!string.IsNullOrEmpty(_ucOfficeUser.Phone2))
                    return _ucOfficeUser.Phone2;

                if (!string.IsNullOrEmpty(_ucOfficeUser.MobilePhone))
                    return _ucOfficeUser.MobilePhone;

                if (!string.IsNullOrEmpty(_ucOfficeUser.HomePhone))
                    return _ucOfficeUser.HomePhone;

                return string.Empty;

            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Refreshes at once so that endpoints and addresses exist before the first query; the
        /// event raised here finds no handlers yet.
        /// </summary>
        internal UcOfficeContact(Interfaces.IUcOfficeUser ucOfficeUser, UcOfficeIntegration ucOfficeIntegration)
        {
            _logger = GetLogger4CurrentClass();
            _ucOfficeIntegration = ucOfficeIntegration;
            _contactEndpoints = new List<UcOfficeContactEndpoint>();
            _changedData = new UcContactInformationChangedEventData();

            Update(ucOfficeUser, true);
        }
        #endregion



        #region Contact Methods

        /// <summary>
        /// Each type is read on its own, and a type whose lookup throws is left out of the result
        /// rather than failing the whole batch.
        /// </summary>
        public ContactInformationDictionary BatchGetContactInformation(
            ContactInformationType[] contactInformationTypes)
        {
            var contactInformationDictionary = new UcOfficeContactInformationDictionary();

            foreach (var contactInformationType in contactInformationTypes)
                try
                {
                    contactInformationDictionary.AddValue(contactInformationType, GetContactInformation(contactInformationType));
                }
                catch (Exception)
                {
                    // noop
                }

            return contactInformationDictionary;
        }

        public object GetContactInformation(ContactInformationType contactInformationType)
        {
            switch (contactInformationType)
            {
                case ContactInformationType.ciAvailability:
                    return GetPresenceAvailability();
                case ContactInformationType.ciActivity:
                case ContactInformationType.ciActivityExtended:
                    return GetPresenceActivity();
                case ContactInformationType.ciDisplayName:
                    return GetPresenceDisplayName();
                case ContactInformationType.ciInstantMessageAddresses:
                case ContactInformationType.ciInstantMessageAddressesForRouting:
                    // A null list and an empty list both yield null; otherwise the caller gets a
                    // new array.
                    return _instantMessagingAddresses?.Count == 0 ? null : _instantMessagingAddresses?.ToArray();
                case ContactInformationType.ciEmailAddress:
                case ContactInformationType.ciEmailAddressDictionary:
                    return _ucOfficeUser?.Email;
                case ContactInformationType.ciPhotoBitmap:
                    return GetPresencePhoto();
                case ContactInformationType.ciNoteType:
                    return DefaultNoteType.ntNone;
                case ContactInformationType.ciIsMaxedOutOnGroups:
                case ContactInformationType.ciGroupMembershipCount:
                case ContactInformationType.ciIsProfilePictureSyncDisabled:
                case ContactInformationType.ciIsInAddedState:
                    // These flags and counts are reported as zero.
                    return 0;
                case ContactInformationType.ciEndpointInformation:
                    // Returns a copy, so a later refresh that clears the list does not change
                    // arrays already handed out.
                    return _contactEndpoints.ToArray();
                case ContactInformationType.ciFederatedConnectionType:
                case ContactInformationType.ciFuturesCapability:
                    return 6;
                case ContactInformationType.ciCapabilities:
                    return GetPresenceCapabilities();
                case ContactInformationType.ciContactType:
                    return ContactType.ctOfficeUser;
                case ContactInformationType.ciPhoneNumberWork:
                    return _ucOfficeUser?.InternalPhone;
                case ContactInformationType.ciPhoneNumberHome:
                    return _ucOfficeUser?.HomePhone;
                case ContactInformationType.ciPhoneNumberMobile:
                    return _ucOfficeUser?.MobilePhone;
                case ContactInformationType.ciPhoneNumberOther:
                    return _ucOfficeUser?.Phone;
                case ContactInformationType.ciNote:
                    return _ucOfficeUser?.ChatPresenceMessage;
                default:
                    return null;
            }
        }



        /// <summary>
        /// Instant messaging follows the static flag on UcOfficeContactManager, and audio/video is
        /// always allowed; any other value, including a combination of both flags, gives false.
        /// </summary>
        public bool CanStart(ModalityTypes modalityTypes) =>
            modalityTypes switch
            {
                ModalityTypes.ucModalityInstantMessage => UcOfficeContactManager
                    .IsInstantMessagingEnabled,
                ModalityTypes.ucModalityAudioVideo => true,
                _ => false
            };

        public bool CanMoveToGroup(Group targetGroup, Group sourceGroup) => false;

        #endregion

        #region Subscription Methods

        /// <summary>
        /// With isRefresh true, the address list, endpoints and unsubscription timestamp are
        /// rebuilt from the new user. With isRefresh false, only the user reference changes. The
        /// change event is raised in both cases.
        /// </summary>
        internal void Update(Interfaces.IUcOfficeUser ucOfficeUser, bool isRefresh)
        {
            _ucOfficeUser = ucOfficeUser;
            if (isRefresh)
            {
                _instantMessagingAddresses = new List<string> { ucOfficeUser.JabberId };
                UnSubscriptionTimestamp = DateTime.Now;

                SetContactEndpoints(ucOfficeUser.InternalPhone, ucOfficeUser.MobilePhone, ucOfficeUser.Phone,
                    ucOfficeUser.Phone2, ucOfficeUser.HomePhone);
            }

            InvokeOnContactInformationChanged();
        }
        internal void AddSubscription() => Interlocked.Increment(ref _subscriptionCounter);

        /// <summary>
        /// Returns early when nothing is subscribed, so extra removals leave the counter unchanged.
        /// </summary>
        internal void RemoveSubscription()
        {
            if (!IsSubscribed)
                return;

            var counter = Interlocked.Decrement(ref _subscriptionCounter);
            // The timestamp moves on every decrement, not only when the count reaches zero.
            UnSubscriptionTimestamp = DateTime.Now;
            if (counter == 0)
                _logger.Trace($"Unsubscribed: {_ucOfficeUser?.Name}");
        }
        #endregion

        /// <summary>
        /// Rebuilds the list with one endpoint per non-empty number, in the order internal (work),
        /// mobile, phone (work), phone2 (other), home; for example, internal "100" and phone "200"
        /// give two work endpoints.
        /// </summary>
        private void SetContactEndpoints(string internalPhone,
            string mobilePhone,
            string phone,
            string phone2,
            string homePhone)
        {
            _contactEndpoints.Clear();
            if (!string.IsNullOrEmpty(internalPhone))
                _contactEndpoints.Add(new UcOfficeContactEndpoint(internalPhone, ContactEndpointType.ceWork));
            if (!string.IsNullOrEmpty(mobilePhone))
                _contactEndpoints.Add(new UcOfficeContactEndpoint(mobilePhone, ContactEndpointType.ceMobile));
            if (!string.IsNullOrEmpty(phone))
                _contactEndpoints.Add(new UcOfficeContactEndpoint(phone, ContactEndpointType.ceWork));
            if (!string.IsNullOrEmpty(phone2))
                _contactEndpoints.Add(new UcOfficeContactEndpoint(phone2, ContactEndpointType.ceOther));
            if (!string.IsNullOrEmpty(homePhone))
                _contactEndpoints.Add(new UcOfficeContactEndpoint(homePhone, ContactEndpointType.ceHome));
        }
        private ContactAvailability GetPresenceAvailability()
        {
            if (_ucOfficeUser == null)
                return ContactAvailability.ucAvailabilityNone;

            var contactAvailability = GetContactAvailability(_ucOfficeUser);

            _logger.Trace($"Availability: {_ucOfficeUser.Name} -> {contactAvailability}");

            return contactAvailability;
        }

        private string GetPresenceActivity()
        {
            if (_ucOfficeUser == null)
                return null;

            var presenceTypeToken = GetPresenceTypeToken(_ucOfficeUser);

            _logger.Trace($"Presence: {_ucOfficeUser.Name} -> {presenceTypeToken}");

            return presenceTypeToken;
        }

        private string GetPresenceDisplayName()
        {
            if (_ucOfficeUser == null)
                return null;

            _logger.Trace($"{_ucOfficeUser.Name} -> Display name");

            return _ucOfficeUser.Name;
        }

        /// <summary>
        /// Fetches the avatar by JabberId on every call, so nothing is cached; no avatar gives
        /// null.
        /// </summary>
        private UcOfficeBitmap GetPresencePhoto()
        {
            var avatar = _ucOfficeIntegration.GetAvatar(JabberId);
            return avatar == null ? null : CreateOfficeBitmap(avatar);
        }

        /// <summary>
        /// If the bitmap cannot be built from the avatar object, the exception is swallowed and
        /// null is returned.
        /// </summary>
        private UcOfficeBitmap CreateOfficeBitmap(object avatar)
        {
            try
            {
                var bitmap = new UcOfficeBitmap(avatar);
                _logger.Trace($"{_ucOfficeUser?.Name} -> Avatar");

                return bitmap;
            }
            catch (Exception)
            {
                // noop
            }

            return null;
        }

        /// <summary>
        /// The same capability set is returned for every user, whatever that user's state.
        /// </summary>
        private ContactCapabilities GetPresenceCapabilities() =>
            ContactCapabilities.ccAudio |
            ContactCapabilities.ccDestinationEmail |
            ContactCapabilities.ccIncomingReply |
            ContactCapabilities.ccIncomingTransferToGroup |
            ContactCapabilities.ccIncomingTransferToVoicemail;

        /// <summary>
        /// The do-not-disturb flag wins over telephony state, so DoNotDisturb true with Free
        /// telephony gives do-not-disturb; Busy and Free map directly, and any other state gives
        /// offline.
        /// </summary>
        private ContactAvailability GetContactAvailability(Interfaces.IUcOfficeUser ucOfficeUser)
        {
            if (ucOfficeUser.DoNotDisturb)
                return ContactAvailability.ucAvailabilityDoNotDisturb;

            return ucOfficeUser.TelephonyAvailability == Models.TelephonyAvailability.Busy
                ? ContactAvailability.ucAvailabilityBusy
                : ucOfficeUser.TelephonyAvailability == Models.TelephonyAvailability.Free
                    ? ContactAvailability.ucAvailabilityFree
                    : ContactAvailability.ucAvailabilityOffline;
        }

        /// <summary>
        /// Maps chat availability to an activity token string, and any unmatched state gives
        /// "Offline".
        /// </summary>
        private string GetPresenceTypeToken(Interfaces.IUcOfficeUser ucOfficeUser) => 
            ucOfficeUser.ChatAvailability switch
            {
                Models.ChatAvailability.Free => "Free",
                Models.ChatAvailability.Away => "Away",
                Models.ChatAvailability.DoNotDisturb => "DoNotDisturb",
                _ => "Offline"
            };
}
}
