namespace TORTATEC.CustomerApp.Model.Enum
{
    // Numbers as in UserProfileModel.Gender.
    public enum GenderEnum
    {
        None = 0,
        Male = 1,
        Female = 2,
        Other = 3
    }
}
