/*
 * Carries an old and new client state for state-change notifications and reports a fixed status
 * code.
 */
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;
using SolvaRia.IMProvider.Models;

namespace SolvaRia.IMProvider.EventData;

[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcClientStateChangedEventData : ClientStateChangedEventData
{
    internal UcClientStateChangedEventData(ClientState oldState, ClientState newState)
    {
        OldState = oldState;
        NewState = newState;
    }

    /// <summary>
    /// With no arguments, both states default to ClientState.None.
    /// </summary>
    internal UcClientStateChangedEventData()
    {
        OldState = ClientState.None;
        NewState = ClientState.None;
    }

    public new ClientState OldState { get; }
    public new ClientState NewState { get; }
    /// <summary>
    /// Returns 200 whatever the states are.
    /// </summary>
    public new int StatusCode => 200;
}
