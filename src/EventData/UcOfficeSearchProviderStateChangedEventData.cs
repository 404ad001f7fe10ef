/*
 * Event data for search-provider status changes, holding the new status passed in.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace SolvaRia.IMProvider.EventData;

[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class UcOfficeSearchProviderStateChangedEventData : SearchProviderStateChangedEventData
{
    internal UcOfficeSearchProviderStateChangedEventData(SearchProviderStatusType statusType)
    {
        NewStatus = statusType;
    }
    public new SearchProviderStatusType NewStatus { get;}
    /// <summary>
    /// The provider is fixed to Skype for every instance.
    /// </summary>
    public new SearchProviders Provider => SearchProviders.Skype;
}
