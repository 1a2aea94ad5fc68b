namespace TORTATEC.CustomerApp.Model.Enum
{
    // Type of MyTripModel; the app uses no member.
    public enum TripTypeEnum
    {
    }
}
