/*
 * Declares an empty class with no members, so its instances hold no data.
 */
namespace SimplePacking.Model.Common.Services.ForProject
{
    public class CommonProjectSettings
    {
    }
}
