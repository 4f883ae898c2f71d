/*
 * Declares an empty class with no members, so its instances hold no data.
 */
namespace SimplePacking.Model.Services.License
{
    public class Device
    {
    }
}
