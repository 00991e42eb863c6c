/*
 * Skill rules: study time, the status code for skills being learned, whether a character meets an
 * item's skill requirements, and whether a skill is being learned. CheckAvailableWorkWithItem
 * gathers up to three name and level pairs from the item into two parallel lists and passes them
 * to CheckSkillsBySkillList, which needs all of them met.
 */
using System.Collections.Generic;
using System.Linq;

namespace SqlAdapter
{
	public static class SkillsHelper
	{
		/// <summary>
		/// Seconds per difficulty point per level in GetCountOfSecForSkillStudy.
		/// </summary>
		public const int TimeForOneDifficulty = 10;

		/// <summary>
		/// Numeric values are Uploaded 0, Learning 1, Learned 2.
		/// </summary>
		internal enum UserSkillStatus
		{
			Uploaded,
			Learning,
			Learned
		}

		/// <summary>
		/// Returns 1, the value of Learning.
		/// </summary>
		public static int GetDownloadAvailableStatusCode()
		{
			return (int)UserSkillStatus.Learning;
		}

		/// <summary>
		/// Difficulty 3 at level 2 takes 10*3*2 = 60 seconds.
		/// </summary>
		public static int GetCountOfSecForSkillStudy(ItemSkill skill, int skillLevel)
		{
			return TimeForOneDifficulty * skill.Difficult * skillLevel;
		}

		/// <summary>
		/// Only the first non-null part is checked, in the order ItemEquipment, ItemShipValue,
		/// ItemSkill, ItemProductionScheme. A null or empty skill name is skipped together with its
		/// level, so the two lists stay aligned. An item with none of these parts, or with a part
		/// naming no skills, passes.
		/// </summary>
		public static bool CheckAvailableWorkWithItem(List<UserSkill> characterSkills, Item itemForCheck)
		{
			List<string> skillList = new List<string>();
			List<int> skillLevelList = new List<int>();
			if (itemForCheck.ItemEquipment != null)
			{
				if (!string.IsNullOrEmpty(itemForCheck.ItemEquipment.PrimarySkill))
				{
					skillList.Add(itemForCheck.ItemEquipment.PrimarySkill);
					skillLevelList.Add(itemForCheck.ItemEquipment.PrimarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemEquipment.SecondarySkill))
				{
					skillList.Add(itemForCheck.ItemEquipment.SecondarySkill);
					skillLevelList.Add(itemForCheck.ItemEquipment.SecondarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemEquipment.TertiarySkill))
				{
					skillList.Add(itemForCheck.ItemEquipment.TertiarySkill);
					skillLevelList.Add(itemForCheck.ItemEquipment.TertiarySkillLevel);
				}

				return CheckSkillsBySkillList(characterSkills, skillList, skillLevelList);
			}
			else if (itemForCheck.ItemShipValue != null)
			{
				if (!string.IsNullOrEmpty(itemForCheck.ItemShipValue.PrimarySkill))
				{
					skillList.Add(itemForCheck.ItemShipValue.PrimarySkill);
					skillLevelList.Add(itemForCheck.ItemShipValue.PrimarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemShipValue.SecondarySkill))
				{
					skillList.Add(itemForCheck.ItemShipValue.SecondarySkill);
					skillLevelList.Add(itemForCheck.ItemShipValue.SecondarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemShipValue.TertiarySkill))
				{
					skillList.Add(itemForCheck.ItemShipValue.TertiarySkill);
					skillLevelList.Add(itemForCheck.ItemShipValue.TertiarySkillLevel);
				}

				return CheckSkillsBySkillList(characterSkills, skillList, skillLevelList);
			}
			else if (itemForCheck.ItemSkill != null)
			{
				if (!string.IsNullOrEmpty(itemForCheck.ItemSkill.PrimarySkill))
				{
					skillList.Add(itemForCheck.ItemSkill.PrimarySkill);
					skillLevelList.Add(itemForCheck.ItemSkill.PrimarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemSkill.SecondarySkill))
				{
					skillList.Add(itemForCheck.ItemSkill.SecondarySkill);
					skillLevelList.Add(itemForCheck.ItemSkill.SecondarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemSkill.TertiarySkill))
				{
					skillList.Add(itemForCheck.ItemSkill.TertiarySkill);
					skillLevelList.Add(itemForCheck.ItemSkill.TertiarySkillLevel);
				}

				return CheckSkillsBySkillList(characterSkills, skillList, skillLevelList);
			}
			else if (itemForCheck.ItemProductionScheme != null)
			{
				if (!string.IsNullOrEmpty(itemForCheck.ItemProductionScheme.PrimarySkill))
				{
					skillList.Add(itemForCheck.ItemProductionScheme.PrimarySkill);
					skillLevelList.Add(itemForCheck.ItemProductionScheme.PrimarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemProductionScheme.SecondarySkill))
				{
					skillList.Add(itemForCheck.ItemProductionScheme.SecondarySkill);
					skillLevelList.Add(itemForCheck.ItemProductionScheme.SecondarySkillLevel);
				}

				if (!string.IsNullOrEmpty(itemForCheck.ItemProductionScheme.TertiarySkill))
				{
					skillList.Add(itemForCheck.ItemProductionScheme.TertiarySkill);
					skillLevelList.Add(itemForCheck.ItemProductionScheme.TertiarySkillLevel);
				}

				return CheckSkillsBySkillList(characterSkills, skillList, skillLevelList);
			}
			
			return true;
		}

		/// <summary>
		/// Unequal list lengths fail at once. Each requirement uses the first character skill with
		/// that name and counts when its Level is at least the required level; the check passes
		/// only when every requirement counts, so needing level 3 with the skill at level 2 fails.
		/// </summary>
		private static bool CheckSkillsBySkillList(List<UserSkill> characterSkills, List<string> skillListForCheck,	List<int> skillLevelListForCheck)
		{
			if (skillListForCheck.Count != skillLevelListForCheck.Count)
			{
				return false;
			}

			int countOfPromisedSkill = 0;
			for (int i = 0; i < skillListForCheck.Count; i++)
			{
				var skill = characterSkills.FirstOrDefault(c => c.SkillName == skillListForCheck[i]);
				if (skill != null && skill.Level >= skillLevelListForCheck[i])
				{
					countOfPromisedSkill++;
				}
			}

			return countOfPromisedSkill == skillListForCheck.Count;
		}

		/// <summary>
		/// True when any learning entry has the same SkillName as userSkill.
		/// </summary>
		internal static bool IsLearning(UserSkill userSkill, List<LearningSkill> learningSkills)
		{
			return learningSkills.FirstOrDefault(s => s.SkillName == userSkill.SkillName) != null;
		}
	}
}
