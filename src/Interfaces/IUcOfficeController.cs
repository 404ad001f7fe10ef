using System.Collections.Generic;
using System.Threading.Tasks;
using SolvaRia.IMProvider.Models;

namespace SolvaRia.IMProvider.Interfaces
{
    /// <summary>
    /// What the client program that loads the module hands in: its login, its server's user search,
    /// its chat and its phone.
    /// </summary>
    public interface IUcOfficeController
    {
        public string LoginId { get; }
        public string XmppDomain { get; }

        /// <summary>
        /// The server's user search; null when nobody matches.
        /// </summary>
        public Task<IUcOfficeUser> SearchUserAsync(string searchValue, SearchType searchType);
        public void PlaceCall(string phoneNumber);
        public void ShowChatSession(string jabberId);
        public Task CreateMultiUserChatSessionAsync(string subject, List<string> jabberIds);

        /// <summary>
        /// The user's picture as the image file's bytes; null when the user has none.
        /// </summary>
        public object GetAvatar(string jabberId);
    }
}
