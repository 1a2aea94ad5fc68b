/*
 * The user's profile fields, matching DataPersonalInfor minus Token, with Oid and AvatarURL in
 * place of UID and Avatar, plus the current map Position and place text.
 */
using System;
using Xamarin.Forms.GoogleMaps;

namespace TORTATEC.CustomerApp.Model
{
    public class UserProfileModel
    {
        public UserProfileModel()
        {
        }

        public string Oid { get; set; }
        public string Code { get; set; }
        public string FullName { get; set; }
        public int Gender { get; set; }
        public DateTime BirthDay { get; set; }
        public string ContactPhoneNumber { get; set; }
        public string ContactEmail { get; set; }
        public string ContactAddress { get; set; }
        public string AvatarURL { get; set; }

        public Position CurrentPosition { get; set; }

        public string CurrentPlaces { get; set; }
    }
}
