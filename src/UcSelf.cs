/*
 * Represents the signed-in user as a COM-visible Self that exposes self-event hooks and wraps the
 * contact passed to its constructor.
 */
using Microsoft.Office.Uc;
using SolvaRia.IMProvider.Dictionaries;
using SolvaRia.IMProvider.EventData;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace SolvaRia.IMProvider;
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
[ComSourceInterfaces(typeof(_ISelfEvents))]
public class UcSelf : Self
{
    private readonly UcOfficeAlertLevel _alertLevel;

    internal UcSelf(Contact contact)
    {
        Contact = contact;
        // A single alert-level object is created here and reused for every notification query.
        _alertLevel = new UcOfficeAlertLevel();
    }

    public event _ISelfEvents_OnPhonesChangedEventHandler OnPhonesChanged;
    public new event _ISelfEvents_OnResiliencyModeChangedEventHandler OnResiliencyModeChanged;

    public new Contact Contact { get; }
    public new Phone[] Phones { get; }
    public new AccessPermission[] Permissions { get; }
    public new bool PhotoDisplayed { get; }
    public new ContactEndpoint? TestCallEndpoint { get; }
    public new bool IsInResiliencyMode { get; }

    /// <summary>
    /// The sender, notification type and urgency are not consulted, so every call returns the same
    /// instance.
    /// </summary>
    public new AlertLevel GetAlertLevelForNotification(string senderIdentity, NotificationTypes notificationTypes, NotificationUrgencyType notificationUrgency)
    {
        return _alertLevel;
    }
}
