using TORTATEC.CustomerApp.Model.Enum;

namespace TORTATEC.CustomerApp.Utilities
{
    // Codes RestService puts in OperationResult.Error; the same numbers as GlobalError.
    public class ErrorCode
    {
        public const int NoError = GlobalError.NO_ERROR;
        public const int ConnectionError = GlobalError.Unknown;
        public const int UnauthorizedError = GlobalError.Dont_Login;
        public const int CantCalculateRoute = GlobalError.Route_Not_Found;
    }
}
