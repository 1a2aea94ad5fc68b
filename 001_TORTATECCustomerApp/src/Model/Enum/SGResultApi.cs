namespace TORTATEC.CustomerApp.Model.Enum
{
    // Result codes of the order history and bill calls: the same numbers as GlobalError.
    public enum SGResultApi
    {
        Success = GlobalError.NO_ERROR,
        NotUserLogedIn = GlobalError.Dont_Login
    }
}
