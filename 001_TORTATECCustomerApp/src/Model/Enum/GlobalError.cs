using System;

namespace TORTATEC.CustomerApp.Model.Enum
{
    /// <summary>
    /// These are plain int constants rather than an enum, so they compare directly with ErrorCode
    /// ints and must stay equal to the server's codes. Billing calls report success as
    /// Bill_Success, 800, not NO_ERROR, 0.
    /// </summary>
    public class GlobalError
    {
        public const int NO_ERROR = 0;
        public const int Unknown = -1;
        public const int Phone_Number_Not_Exist = 1;
        public const int Incorrect_Password = 2;
        public const int NullData = 3;
        public const int GPS_Not_Turn_On = 4;
        public const int Dont_Have_Polygon = 5;
        public const int Not_Inside_Polygon = 6;

        //Lỗi liên quan đến TRIP
        public const int Dont_Have_Trip = 30;
        public const int Trip_Not_Complete = 130;

        //Lỗi liên quan đến location
        public const int Dont_Support_Location = 201;
        public const int Dont_Have_Location = 202;

        //Lỗi liên quan đến PP_Login
        public const int Dont_Login = 301;
        public const int Account_Lockout = 302;
        public const int No_Token_Return = 323;

        // Lỗi liên quan đến PP_Register 
        public const int Failed_To_Create_Account = 401;
        public const int Wrong_OTP = 402;
        public const int Phone_Number_Already_Exists = 403;

        //Lỗi liên quan đến PP_ChangePassword
        public const int Incorrect_Old_Password = 201;
        public const int The_Confirmation_Password_Doesnt_Match = 202;

        // Lỗi tìm kiếm đường của VietMapAPI
        public const int Route_Not_Found = 701;

        // Lỗi liên quan đến lấy phiếu cước chi tiết
        //Thành công
        public const int Bill_Success= 800;
        //Tài khoản không đúng
        public const int Bill_Error_Invalid_Username_Or_Password= 810;
        //Hệ thống lỗi
        public const int Bill_Error_System= 820;
        //Không tìm thấy Phiếu cước
        public const int Bill_Error_Notfound= 830;
        //Sai kiểu dữ liệu Phiếu cước
        public const int Bill_Error_Invalid_Item_Type= 840;
        //Lỗi chuân dữ liệu
        public const int Bill_Error_Invalid_Data=880;

    }
}
