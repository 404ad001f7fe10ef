/*
 * Event data that names the contact-information kinds reported as changed.
 */
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;
using SolvaRia.IMProvider.Dictionaries;

namespace SolvaRia.IMProvider.EventData;

[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcContactInformationChangedEventData : ContactInformationChangedEventData
{
    internal UcContactInformationChangedEventData()
    {
        // Every instance reports these same four kinds, whatever actually changed.
        ChangedContactInformation = new[]
        {
            ContactInformationType.Availability,
            ContactInformationType.ActivityId,
            ContactInformationType.Location,
            ContactInformationType.ContactOffHours
        };
    }

    public new ContactInformationType[] ChangedContactInformation { get; }
}
