/*
 * A SQLite row pairing a Token with profile fields, keyed by UID.
 */
using System;
using SQLite;
namespace TORTATEC.CustomerApp.Model.Data
{
    public class DataPersonalInfor
    {
        /// <summary>
        /// Marks UID as the table's primary key, so two rows cannot share a UID.
        /// </summary>
        [PrimaryKey]
        public string UID { get; set; }
        public string Token { get; set; }
        public string Avatar { get; set; }
        public string Code { get; set; }
        public string FullName { get; set; }
        public int Gender { get; set; }
        public DateTime BirthDay { get; set; }
        public string ContactPhoneNumber { get; set; }
        public string ContactEmail { get; set; }
        public string ContactAddress { get; set; }
    }
}
