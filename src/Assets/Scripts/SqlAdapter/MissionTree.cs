/*
 * Declares MissionTree and MissionNode, both classes without members.
 */
namespace SqlAdapter
{
    public class MissionTree
    {

    }

    public class MissionNode
    {
    }
}
