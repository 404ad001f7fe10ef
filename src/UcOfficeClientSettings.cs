/*
 * Answers Office's client-settings queries over COM with a fixed value: one setting type reads as
 * true, and a read of any other type throws. OnSettingChanged is not raised anywhere in this code.
 */
using Microsoft.Office.Uc;
using System;
using System.Runtime.InteropServices;

namespace SolvaRia.IMProvider;

[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(_IClientSettingsEvents))]
[ComVisible(true)]
public class UcOfficeClientSettings : ClientSettings
{
    public event _IClientSettingsEvents_OnSettingChangedEventHandler OnSettingChanged;

    public object this[ClientSettingsType settingType]
    {
        get
        {
            // Only the single listed setting type returns true; every other type falls to the
            // throwing default arm.
            return settingType switch
            {
                (ClientSettingsType)269615104 => true,
                _ => throw new NotImplementedException()
            };
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    public bool CanSetValue(ClientSettingsType settingType)
    {
        throw new NotImplementedException();
    }
}
