using Microsoft.Office.Uc;
using SolvaRia.IMProvider.Interfaces;
using SolvaRia.IMProvider.Models;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SolvaRia.IMProvider;

/// <summary>
/// The class Office co-creates. It gives Office the client and the automation, and hands the
/// module's calls on to the controller of the program that loads the module.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
[Guid("4EFA3575-7E6B-4195-A92E-6268F995830E")]
public class UcOfficeIntegration : IUCOfficeIntegration
{
    /// <summary>
    /// Compared as an exact string, so "15.0" does not match.
    /// </summary>
    private const string SupportedVersion = "15.0.0.0";

    private readonly IUcOfficeController _controller;
    private readonly UcLyncClient _lyncClient;
    private readonly UcOfficeAutomation _automation;

    public UcOfficeIntegration(IUcOfficeController controller)
    {
        _controller = controller;
        // Built before the automation, which takes its ContactManager. The cast throws if that
        // manager is any other type.
        _lyncClient = new UcLyncClient(this);
        _automation = new UcOfficeAutomation(this, (UcOfficeContactManager)_lyncClient.ContactManager);
    }

    internal string XmppDomain => _controller.XmppDomain;
    internal string LoginId => _controller.LoginId;

    /// <summary>
    /// Office asks with its highest version first and tries an older one on null.
    /// </summary>
    public string GetAuthenticationInfo(string version) =>
        version == SupportedVersion ? "<authenticationinfo>" : null;

    /// <summary>
    /// The version is ignored here and checked only by GetAuthenticationInfo. Other interfaces
    /// return null.
    /// </summary>
    public object GetInterface(string version, OIInterface @interface) =>
        @interface switch
        {
            OIInterface.oiInterfaceILyncClient => _lyncClient,
            OIInterface.oiInterfaceIAutomation => _automation,
            _ => null
        };

    /// <summary>
    /// Pictures is the only feature reported, for every version.
    /// </summary>
    public OIFeature GetSupportedFeatures(string version) => OIFeature.oiFeaturePictures;

    /// <summary>
    /// On connect, every held contact is refreshed from the server before the task completes.
    /// </summary>
    public Task UpdateConnectionStateAsync(bool isConnected) => _lyncClient.UpdateConnectionStateAsync(isConnected);

    public void UpdateUcOfficeContact(IUcOfficeUser ucOfficeUser) => _lyncClient.UpdateUcOfficeContact(ucOfficeUser);

    public void CleanUp() => _lyncClient.CleanUp();

    internal Task<IUcOfficeUser> SearchUserAsync(string searchValue, SearchType searchType) =>
        _controller.SearchUserAsync(searchValue, searchType);

    internal void PlaceCall(string phoneNumber) => _controller.PlaceCall(phoneNumber);

    internal void ShowChatSession(string jabberId) => _controller.ShowChatSession(jabberId);

    internal Task CreateMultiUserChatSessionAsync(string subject, List<string> jabberIds) =>
        _controller.CreateMultiUserChatSessionAsync(subject, jabberIds);

    internal object GetAvatar(string jabberId) => _controller.GetAvatar(jabberId);
}
