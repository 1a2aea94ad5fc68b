/*
 * Keeps the signed-in user as a single row in a local SQLite file, opening a fresh connection for
 * each call and creating the table when it is missing. Saving replaces any earlier row. Reading
 * puts the saved token back into GlobalParameter and the REST client. Dropping the table removes
 * the user entirely.
 */
using System;
using System.IO;
using Microsoft.AppCenter.Crashes;
using SQLite;
using TORTATEC.CustomerApp.Model.Data;
using Xamarin.Essentials;

namespace TORTATEC.CustomerApp.Utilities
{
    // The signed-in user kept in SQLite in the app's data folder.
    public class DbService
    {
        private SQLiteConnection Open()
        {
            var db = new SQLiteConnection(Path.Combine(FileSystem.AppDataDirectory, "TORTATEC.db3"));
            // CreateTable does nothing when the table already exists, so each call still works
            // right after DropUserTable has removed it.
            db.CreateTable<DataPersonalInfor>();
            return db;
        }

        // The saved user or null; a saved user's token is handed back to RestService.
        public DataPersonalInfor GetDbUserInfo()
        {
            using (var db = Open())
            {
                var user = db.Table<DataPersonalInfor>().FirstOrDefault();
                if (user != null && !string.IsNullOrEmpty(user.Token))
                {
                    GlobalParameter.Instance.Token = user.Token;
                    GlobalParameter.Instance.RestServices.RegisterClientToken(user.Token);
                }
                return user;
            }
        }

        public int InsertUserTable(DataPersonalInfor user)
        {
            using (var db = Open())
            {
                // Clearing first leaves exactly one row, so the FirstOrDefault in GetDbUserInfo
                // finds this user.
                db.DeleteAll<DataPersonalInfor>();
                return db.Insert(user);
            }
        }

        // 0 when the user table is gone.
        public int DropUserTable()
        {
            try
            {
                using (var db = Open())
                {
                    db.DropTable<DataPersonalInfor>();
                }
                return 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // -1 means the drop failed; the error has already been sent to App Center.
                return -1;
            }
        }
    }
}
