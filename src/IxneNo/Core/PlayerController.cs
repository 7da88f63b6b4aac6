using ZenroNor;

namespace IxneNo.Core
{
    /// <summary>
    /// PC角色
    /// </summary>
    public class PlayerController : RoleComponent
    {
    }
}
