/*
 * Wraps one phone number as a COM-visible contact endpoint whose display name and URI are both the
 * raw number. UcOfficeContact creates one per non-empty phone field and supplies the endpoint type
 * for each.
 */
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;
using ContactEndpoint = Microsoft.Office.Uc.ContactEndpoint;

namespace SolvaRia.IMProvider
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class UcOfficeContactEndpoint : ContactEndpoint
    {
        #region Properties

        public ContactEndpointType Type { get; }
        public string DisplayName { get; }
        public string Uri { get; }

        #endregion

        #region Constructors

        internal UcOfficeContactEndpoint(string phoneNumber, ContactEndpointType endpointType)
        {
            Type = endpointType;
            DisplayName = phoneNumber;
            Uri = phoneNumber;
        }
        #endregion

        /// <summary>
        /// Same rule as the contact: instant messaging follows the manager's static flag,
        /// audio/video is always allowed, and anything else is refused.
        /// </summary>
        public bool CanStart(ModalityTypes modalityTypes) =>
            modalityTypes switch
            {
                ModalityTypes.ucModalityInstantMessage => UcOfficeContactManager
                    .IsInstantMessagingEnabled,
                ModalityTypes.ucModalityAudioVideo => true,
                _ => false
            };
    }
}
