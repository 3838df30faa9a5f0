/*
 * Numbers the kinds of base API call, with Undefined as zero.
 */
namespace TorviVan.Controllers
{
    public enum BaseApiCall
    {
        Undefined = 0,
        Get = 1,
        GetId = 2,
        Post = 3,
        Put = 4,
        Delete = 5
    }
}
