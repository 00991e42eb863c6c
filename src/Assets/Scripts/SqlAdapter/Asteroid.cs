/*
 * Asteroid is a lootable space object whose ItemsForLoot holds the resources it can yield.
 * GetAsteroidWithContent and its list form choose between the full object and a light copy without
 * cargo. CreatePartOfAsteroid splits one resource chunk off into a new asteroid at the same spot
 * and lowers this asteroid's stock by that amount.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SqlAdapter
{
	public class Asteroid : DraggableLoot
	{
		public int ViewType;
		public bool IsPartOfAsteroid;
		public bool IsClockwiseRotation;

		/// <summary>
		/// Excluded from JSON serialization; stays at DateTime.MinValue until set.
		/// </summary>
		[JsonIgnore]
		public DateTime ScanTime = DateTime.MinValue;

		/// <summary>
		/// With needContent true the same instance is returned, so changes reach the original;
		/// otherwise the copy has no ItemsForLoot, owner names or rotation flags.
		/// </summary>
		public Asteroid GetAsteroidWithContent(bool needContent)
		{
			if (needContent)
			{
				return this;
			}
			else
			{
				return new Asteroid()
				       {
					       Id = Id,
					       ViewType = ViewType,
					       IsNewObject = IsNewObject,
					       WithGameObject = WithGameObject,
					       X = X,
					       Y = Y
				       };
			}
		}

		/// <summary>
		/// Builds a new list in the same order as the input.
		/// </summary>
		public static List<Asteroid> GetAsteroidsWithContent(List<Asteroid> asteroids, bool needContent)
		{
			List<Asteroid> resultAsteroids = new List<Asteroid>();
			foreach (Asteroid asteroid in asteroids)
			{
				resultAsteroids.Add(asteroid.GetAsteroidWithContent(needContent));
			}

			return resultAsteroids;
		}

		public Asteroid CreatePartOfAsteroid(int maxCount)
		{
			if (ItemsForLoot.Count == 0)
			{
				return null;
			}

			Random rand = new Random();
			string resourceType = ItemsForLoot[rand.Next(0, ItemsForLoot.Count)].ItemName;

			// The first entry with the picked name is the one reduced.
			int needIndex = ItemsForLoot.FindIndex(r => r.ItemName == resourceType);
			if (needIndex == -1)
			{
				return null;
			}

			// The chunk is capped by maxCount: stock 7 with maxCount 5 gives 5 and leaves 2.
			var countForLoot = ItemsForLoot[needIndex].Count >= maxCount ? maxCount : ItemsForLoot[needIndex].Count;
			ItemsForLoot[needIndex].Count -= countForLoot;
			
			return new Asteroid()
			       {
				       IsNewObject = true,
					   ItemsForLoot = new List<CommonItem>() 
					   { 
						   new CommonItem() 
						   { 
							   CurrentHP = 100, 
							   Count = countForLoot, 
							   ItemName = resourceType 
						   } 
					   },
				       X = X,
				       Y = Y,
				       IsPartOfAsteroid = true,
				       IsClockwiseRotation = IsClockwiseRotation
			       };
		}

		public override bool IsPulledByTractorBeam()
		{
			return false;
		}
	}
}
