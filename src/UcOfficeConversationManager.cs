using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace SolvaRia.IMProvider;

/// <summary>
/// Exposes only the ConversationManager interface to COM.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeConversationManager : ConversationManager
{
}
