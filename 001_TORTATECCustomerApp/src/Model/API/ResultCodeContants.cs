namespace TORTATEC.CustomerApp.Model.API
{
    // Server result codes of the login, register and OTP calls.
    public enum ResultCodeContants
    {
        /// <summary>
        /// Numbers follow the server's result codes; renumbering breaks matching them.
        /// </summary>
        Success = 0,
        LoginInvalid = 10,
        ClientAccountNotExists = 11,
        AccountNotActivate = 12,
        AccountAlreadyExists = 13,
        UserPwdNotMatch = 14,
        ClientVerifyCodeNotFound = 15
    }
}
