namespace TORTATEC.CustomerApp.Model.API.OSRMAPI
{
    // An administrative boundary of a VietMap search result; the app reads none of its fields.
    public class ApiVietMapBoundary
    {
    }
}
