namespace TORTATEC.CustomerApp.Model.Enum
{
    // State of OrderHistoryModel; the app uses no member.
    public enum StateEnum
    {
    }
}
