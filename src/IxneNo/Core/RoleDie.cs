using ZenroNor;
using IxneNo.Core;
using IxneNo.View;

namespace IxneNo.Core
{
    /// <summary>
    /// 角色死亡控制
    /// </summary>
    public class RoleDie : RoleComponent
    {
    }
}
