/*
 * Common base for objects placed in an instance: identity, owner names, coordinates and flags.
 */
namespace SqlAdapter
{
	public abstract class BaseInstanceSpaceObject
	{
		public string CharacterName;
		public string ShipName;

		public int Id;
		public double X;
		public double Y;
		public bool WithGameObject;
		public bool IsNewObject;
	}
}
