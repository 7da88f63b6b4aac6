/*
 * A role component with no behavior beyond RoleComponent's own.
 */
namespace IxneNo.Core
{
    public class MonsterController : RoleComponent
    {
    }
}
