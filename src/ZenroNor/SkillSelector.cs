/*
 * Search agent that picks one Skill from a candidate list.
 */
namespace ZenroNor
{
public class SkillSelector : SearchAgent<Skill>{
}
}
