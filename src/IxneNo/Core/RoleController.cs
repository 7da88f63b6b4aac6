using ZenroNor;
using IxneNo.Core;

namespace IxneNo.Core
{
    /// <summary>
    /// 角色控制系统
    /// </summary>
    public class RoleController : RoleComponent, IRoleController
    {
    }
}
