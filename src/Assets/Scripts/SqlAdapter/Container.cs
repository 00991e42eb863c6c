/*
 * Container is a lootable object. GetContainerWithContent returns itself when content is wanted,
 * or else a copy of its id, ship, character, flags and position without ItemsForLoot or owner
 * names. The static method applies that to each list entry in order.
 */
using System.Collections.Generic;

namespace SqlAdapter
{
	public class Container : DraggableLoot
	{
		public Container GetContainerWithContent(bool needContent)
		{
			if (needContent)
			{
				return this;
			}
			else
			{
				return new Container()
				       {
					       Id = Id,
					       CharacterName = CharacterName,
					       IsNewObject = IsNewObject,
					       ShipName = ShipName,
					       WithGameObject = WithGameObject,
					       X = X,
					       Y = Y
				       };
			}
		}

		public static List<Container> GetContainersWithContent(List<Container> containers, bool needContent)
		{
			List<Container> resultContainers = new List<Container>();
			foreach (Container container in containers)
			{
				resultContainers.Add(container.GetContainerWithContent(needContent));
			}

			return resultContainers;
		}

		public override bool IsPulledByTractorBeam()
		{
			return false;
		}
	}
}
