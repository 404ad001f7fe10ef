/*
 * Fixed alert settings returned to Office over COM: notifications on, phone-alert privacy and all
 * alert modes, with no stored state.
 */
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace SolvaRia.IMProvider;

[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeAlertLevel : AlertLevel
{
    public bool NotificationEnabled => true;
    public AlertPrivacyType LevelOfPrivacy => AlertPrivacyType.AlertPrivacy_PhoneAlert;
    public AlertModeTypes AlertModes => AlertModeTypes.AlertMode_All;
}
