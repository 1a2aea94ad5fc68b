/*
 * A customer profile as the API shapes it: identity, personal details with gender kept as a plain
 * number, contact details and an avatar link.
 */
using System;

namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiProfile
    {
        public string Oid { get; set; }
        public string Code { get; set; }
        public string FullName { get; set; }
        public int Gender { get; set; }
        public DateTime BirthDay { get; set; }
        public string ContactPhoneNumber { get; set; }
        public string ContactEmail { get; set; }
        public string ContactAddress { get; set; }
        public string AvatarURL { get; set; }
    }
}
