/*
 * Holds a request code with arrays of results and permission names.
 */
namespace DalleLio
{
    public class RequestPermissionResult
    {
        public int RequestCode;
        public int[] Results;
        public string[] Permissions;
    }
}
