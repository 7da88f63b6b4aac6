/*
 * Search agent that picks one RoleContext from a candidate list.
 */
namespace ZenroNor
{
public class EntitySelector : SearchAgent<IxneNo.Core.RoleContext>{
}
}
