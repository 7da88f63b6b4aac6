/*
 * Overhead UI for hero roles, using RoleSceneUI's name and health behaviour as it is.
 */
namespace DalleLio
{
    public class HeroSceneUI : RoleSceneUI
    {
    }
}
