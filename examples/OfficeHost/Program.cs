// Plays Office's part against the module: the handshake, then one Office action a line from
// standard input. Usage: dotnet run --project examples/OfficeHost -- <directory.json>
using System.Runtime.InteropServices.ComTypes;
using ImClient;
using Microsoft.Office.Uc;
using SolvaRia.IMProvider;

// Must equal UcOfficeIntegration's SupportedVersion string exactly. Any other value makes
// GetAuthenticationInfo return null, although GetInterface below does not check the version.
const string version = "15.0.0.0";
var integration = new UcOfficeIntegration(new ImClientController(args[0]));
Console.WriteLine($"GetAuthenticationInfo({version}): {integration.GetAuthenticationInfo(version)}");
// GetInterface returns null for any interface but these two.
var client = (LyncClient)integration.GetInterface(version, OIInterface.oiInterfaceILyncClient);
var automation = (IAutomation)integration.GetInterface(version, OIInterface.oiInterfaceIAutomation);
// Both handlers are attached before any input is read, so the events raised by the first connect
// are printed.
client.OnStateChanged += (_, data) => Console.WriteLine($"OnStateChanged: {data.OldState} -> {data.NewState}");
client.ContactManager.OnSearchProviderStateChanged += (_, data) => Console.WriteLine($"OnSearchProviderStateChanged: {data.NewStatus}");
// The list is never emptied, so each close unsubscribes every subscription made so far again.
// RemoveSubscription ignores a remove once a contact's count is zero.
var subscriptions = new List<ContactSubscription>();

string line;
while ((line = Console.ReadLine()) != null)
{
    // Repeated spaces produce no empty words, and a blank line is skipped before it is echoed.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    Console.WriteLine($"> {line}");
    // A missing argument (words[1] on a one-word line) or any exception from the module is
    // printed, and the loop goes on with the next line.
    try
    {
        switch (words[0])
        {
            case "connect":
            case "disconnect":
                // Awaited so that the refresh of held contacts on connect finishes before
                // ShowClient prints.
                await integration.UpdateConnectionStateAsync(words[0] == "connect");
                if (words[0] == "connect")
                    ShowClient();
                break;
            case "contact":
                ShowContact(words[1]);
                break;
            case "lookup":
                // Lookup returns at once. The callback prints when the search completes, which may
                // be after later commands' output.
                client.ContactManager.Lookup(words[1], new LookupCallback(), null);
                break;
            case "update":
                // Goes through the non-refresh path, so only contacts already held change and
                // their endpoints are not rebuilt.
                foreach (var user in ImClientController.Load(words[1]).Users)
                    integration.UpdateUcOfficeContact(user);
                break;
            case "chat":
                // Every word after the action is a participant.
                automation.StartConversation(AutomationModalities.AutomationModality_IM, words[1..], null, null);
                break;
            case "call":
                // words[1..2] is exactly one participant. The remaining words are joined with
                // single spaces into one number, e.g. "call a@b 12 34" passes "12 34".
                var hasNumber = words.Length > 2;
                automation.StartConversation(AutomationModalities.AutomationModality_PhoneAudio, words[1..2],
                    hasNumber ? new[] { AutomationModalitySettings.AutomationModality_PhoneNumber } : [],
                    hasNumber ? new object[] { string.Join(' ', words[2..]) } : []);
                break;
            case "close":
                subscriptions.ForEach(subscription => subscription.Unsubscribe());
                break;
            case "cleanup":
                integration.CleanUp();
                break;
            default:
                Console.WriteLine($"unknown action: {words[0]}");
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
    }
}

void ShowClient()
{
    Console.WriteLine($"State: {client.State}, Uri: {client.Uri}");
    Console.WriteLine($"Self: {client.Self.Contact.GetContactInformation(ContactInformationType.ciDisplayName)}");
    var alertLevel = client.Self.GetAlertLevelForNotification(null, default, default);
    Console.WriteLine($"Alert level: enabled {alertLevel.NotificationEnabled}, {alertLevel.LevelOfPrivacy}, {alertLevel.AlertModes}");
    Console.WriteLine($"Setting 269615104: {client.Settings[(ClientSettingsType)269615104]}");
}

void ShowContact(string uri)
{
    var contact = client.ContactManager.GetContactByUri(uri);
    if (contact == null)
    {
        Console.WriteLine($"no contact for {uri}");
        return;
    }
    // Distinct drops enum names that share a value. Types whose value is null are left out of the
    // subscription and the batch.
    var types = Enum.GetValues<ContactInformationType>().Distinct()
        .Where(type => contact.GetContactInformation(type) != null).ToArray();
    var subscription = client.ContactManager.CreateSubscription();
    subscription.AddContact(contact);
    subscription.Subscribe(ContactSubscriptionRefreshRate.ContactSubscriptionRefreshRateHigh, types);
    subscriptions.Add(subscription);
    // Attached on every "contact" command. A held contact is the same object each time, so showing
    // it twice prints each change twice.
    contact.OnContactInformationChanged += (source, data) => Console.WriteLine(
        $"OnContactInformationChanged {source.Uri}: {string.Join(", ", data.ChangedContactInformation)}; now " +
        $"{source.GetContactInformation(ContactInformationType.ciAvailability)}, {source.GetContactInformation(ContactInformationType.ciActivity)}");
    var information = contact.BatchGetContactInformation(types);
    foreach (var key in information.Keys)
        Console.WriteLine($"  {key}: {Show(information[key])}");
    Console.WriteLine($"  CanStart IM: {contact.CanStart(ModalityTypes.ucModalityInstantMessage)}, " +
                      $"audio/video: {contact.CanStart(ModalityTypes.ucModalityAudioVideo)}");
}

static string Show(object value)
{
    switch (value)
    {
        case IStream photo:
            photo.Stat(out var stat, 0);
            return $"photo of {stat.cbSize} bytes";
        case ContactEndpoint endpoint:
            return $"{endpoint.Type} {endpoint.DisplayName}";
        case Array array:
            // Elements are formatted recursively, so endpoint arrays print each endpoint's type
            // and name.
            return $"[{string.Join(", ", array.Cast<object>().Select(Show))}]";
        default:
            return $"{value}";
    }
}

/// <summary>
/// Office's callback for ContactManager.Lookup.
/// </summary>
class LookupCallback : IContactManagerCallback
{
    /// <summary>
    /// lookupResult is null when the server finds nobody.
    /// </summary>
    public void OnLookup(ContactManager source, object lookupResult, AsynchronousOperation asyncOperation) =>
        Console.WriteLine(lookupResult is Contact contact ? $"Lookup found {contact.Uri}" : "Lookup found nobody");
}
