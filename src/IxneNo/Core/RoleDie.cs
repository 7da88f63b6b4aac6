using ZenroNor;
using IxneNo.Core;

namespace IxneNo.Core
{
    /// <summary>
    /// 角色死亡控制
    /// </summary>
    public class RoleDie : RoleComponent
    {
    }
}
