/*
 * A placed space object that adds only a view type.
 */
namespace SqlAdapter
{
	public class NavigationBeacon : BaseInstanceSpaceObject
	{
		public int ViewType;
	}
}
