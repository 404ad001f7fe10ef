using Microsoft.Office.Uc;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SolvaRia.IMProvider;

/// <summary>
/// Office's presence subscription over the contacts added to it.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeContactSubscription : ContactSubscription
{
    private readonly List<UcOfficeContact> _contacts = new List<UcOfficeContact>();

    public void AddContact(Contact contact)
    {
        // Throws InvalidCastException for any Contact not created by this module.
        _contacts.Add((UcOfficeContact)contact);
    }

    public void Subscribe(ContactSubscriptionRefreshRate refreshRate, ContactInformationType[] contactInformationTypes)
    {
        // Each call adds one to every contact's count whatever the rate or types, so subscribing
        // twice needs two unsubscribes.
        foreach (UcOfficeContact contact in _contacts) {
            contact.AddSubscription();
        }
    }

    public void Unsubscribe()
    {
        foreach (UcOfficeContact contact in _contacts) {
            contact.RemoveSubscription();
        }
    }
}
