/*
 * Handles Office requests to start a conversation by turning participant URIs into phone numbers
 * and jabber ids and passing them to the integration layer. StartConversation looks up each URI
 * through the shared contact manager. It takes phone numbers from the context arrays when they
 * hold any, and otherwise from each contact's primary phone number. ExecuteConversationAction then
 * either places a call or opens a one-to-one or multi-user chat. The same conversation window,
 * created once in the constructor, is returned for every conversation started.
 */
using Microsoft.Office.Uc;
using NLog;
using SolvaRia.Utils.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SolvaRia.IMProvider;

[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeAutomation : IAutomation
{
    private readonly Logger _logger;
    private readonly UcOfficeIntegration _officeIntegration;
    private readonly UcOfficeContactManager _contactManager;
    private readonly UcOfficeConversationWindow _window;

    internal UcOfficeAutomation(UcOfficeIntegration officeIntegration, UcOfficeContactManager contactManager)
    {
        _logger = NLogConfigurator.GetLogger4CurrentClass();
        _officeIntegration = officeIntegration;
        _contactManager = contactManager;
        _window = new UcOfficeConversationWindow();
    }

    public void LaunchAddContactWizard(string contactEmail = "0")
    {
        throw new System.NotImplementedException();
    }

    public ConversationWindow StartConversation(AutomationModalities conversationModes
        , string[] participantUris, AutomationModalitySettings[] contextTypes, object[] contextDatas)
    {
        // An empty participant list returns null before any lookup or action.
        if (participantUris.Length == 0) {
            return null;
        }

        // Context phone numbers are used whenever at least one non-empty string was found. A null
        // result falls through to the contacts' primary numbers. Example: types [PhoneNumber,
        // other] with data ["123", x] give ["123"], and the contacts are not consulted.
        var phoneNumbers = GetPhoneNumbers(contextTypes, contextDatas, out bool gotPhoneNumberInContext)
                           ?? GetPhoneNumbers(participantUris, gotPhoneNumberInContext);
        var jabberIds = GetJabberIds(participantUris);
        ExecuteConversationAction(conversationModes, phoneNumbers, jabberIds);
        return _window;
    }

    public ConversationWindow JoinConference(string conferenceUrl)
    {
        throw new System.NotImplementedException();
    }

    public AsynchronousOperation StartConversationEx(AutomationModalities conversationModes
        , string[] participantUris, AutomationModalitySettings[] contextTypes, object[] contextDatas, object callback = null, object state = null)
    {
        throw new System.NotImplementedException();
    }

    public AsynchronousOperation JoinConferenceEx(string conferenceUrl, long parentHwnd = 0, object callback = null, object state = null)
    {
        throw new System.NotImplementedException();
    }

    public ConversationWindow GetConversationWindow(Conversation conversation)
    {
        throw new System.NotImplementedException();
    }

    private List<string> GetPhoneNumbers(AutomationModalitySettings[] contextTypes, object[] contextDatas, out bool gotPhoneNumberInContext)
    {
        List<string> phoneNumbers = new List<string>();
        gotPhoneNumberInContext = false;
        try {
            // The two arrays are matched by position. Mismatched lengths return null, so the phone
            // numbers then come from the contacts.
            if (contextTypes.Length != contextDatas.Length) {
                return null;
            }

            int indexCount = 0;
            foreach (AutomationModalitySettings contextType in contextTypes) {
                if (contextType == AutomationModalitySettings.AutomationModality_PhoneNumber) {
                    // Data that is not a string, or is null or empty, is skipped and leaves the
                    // flag unchanged.
                    string phoneNumber = contextDatas[indexCount] as string;
                    if (string.IsNullOrEmpty(phoneNumber) == false) {
                        phoneNumbers.Add(phoneNumber);
                        gotPhoneNumberInContext = true;
                    }
                }
                indexCount++;
            }
        }
        catch (Exception) {
        }
        // Any exception in the loop, such as one from null arrays, is swallowed. Numbers collected
        // before it are still returned if at least one was found; otherwise null tells the caller
        // to use the fallback.
        if (gotPhoneNumberInContext == false) {
            return null;
        }
        return phoneNumbers;
    }

    private List<string> GetPhoneNumbers(string[] participantUris, bool gotPhoneNumberInContext)
    {
        List<string> phoneNumbers = new List<string>();
        if (gotPhoneNumberInContext) {
            return phoneNumbers;
        }
        // The list keeps the order of participantUris and keeps duplicates. URIs whose contact is
        // unknown, or has no primary number, add nothing, so the list can be empty.
        foreach (string participantUri in participantUris) {
            UcOfficeContact contact = _contactManager.GetContactByUri(participantUri) as UcOfficeContact;
            if (contact != null) {
                string phoneNumber = contact.PrimaryPhoneNumber;
                if (string.IsNullOrEmpty(phoneNumber) == false) {
                    phoneNumbers.Add(phoneNumber);
                }
            }
        }
        return phoneNumbers;
    }

    private List<string> GetJabberIds(string[] participantUris)
    {
        List<string> jabberIds = new List<string>();
        // Uses the same lookup as the contact phone numbers and collects the non-empty jabber ids
        // in participant order.
        foreach (string participantUri in participantUris) {
            UcOfficeContact contact = _contactManager.GetContactByUri(participantUri) as UcOfficeContact;
            if (contact != null) {
                string jabberId = contact.JabberId;
                if (string.IsNullOrEmpty(jabberId) == false) {
                    jabberIds.Add(jabberId);
                }
            }
        }
        return jabberIds;
    }

    /// <summary>
    /// Executes the conversation action.
    /// </summary>
    /// <param name="conversationModes">The conversation modes.</param>
    private void ExecuteConversationAction(AutomationModalities conversationModes, List<string> phoneNumbers, List<string> jabberIds)
    {
        // Audio/video and phone audio both call the first phone number and do nothing when the
        // list is empty. Modalities other than these and IM do nothing.
        switch (conversationModes) {
            case AutomationModalities.AutomationModality_AudioVideo:
            case AutomationModalities.AutomationModality_PhoneAudio:
                string phoneNumber = phoneNumbers.FirstOrDefault();
                if (phoneNumber == null) {
                    break;
                }
                _logger.Info($"Place call to: {phoneNumber}");
                _officeIntegration.PlaceCall(phoneNumber);
                break;
            case AutomationModalities.AutomationModality_IM:
                // No jabber ids means no chat, and one id opens a single chat. Two or more open a
                // multi-user chat named by the ids joined with comma and space, for example a@x
                // and b@x give "a@x, b@x".
                switch (jabberIds.Count) {
                    case 1:
                        _officeIntegration.ShowChatSession(jabberIds[0]);
                        break;
                    case > 1:
                        _officeIntegration.CreateMultiUserChatSessionAsync(string.Join(", ", jabberIds), jabberIds);
                        break;
                }
                break;
        }
    }
}
