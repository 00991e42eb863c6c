// Stand-in for the game's servers: each pilot's skills and learning queue, the loaded blueprints
// and the production on the stations' lines, with the rules of the client's own helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class World
    {
        private readonly List<UserSkill> _skills = new List<UserSkill>();
        private readonly List<LearningSkill> _learningSkills = new List<LearningSkill>();
        private readonly List<UserProductionScheme> _productionSchemes = new List<UserProductionScheme>();
        private readonly List<CurrentProduction> _production = new List<CurrentProduction>();
        private int _lastProductionId;

        internal List<UserSkill> Skills(Character character) => _skills.Where(s => s.CharacterName == character.Name).ToList();

        /// <summary>The learning queue in its order: each level starts when the one before it ends.</summary>
        internal List<LearningSkill> LearningSkills(Character character) => _learningSkills.Where(s => s.CharacterName == character.Name).ToList();

        internal List<UserProductionScheme> ProductionSchemes(Character character) => _productionSchemes.Where(s => s.CharacterName == character.Name).ToList();

        internal List<CurrentProduction> Production(Character character) => _production.Where(p => p.CharacterName == character.Name).ToList();

        /// <summary>Loads a skill chip from the storage: a new skill takes a chip of level 1, a loaded one the next level.</summary>
        internal bool LoadSkill(Character character, CommonItem chip)
        {
            var item = StaticValues.SkillStatic.FirstOrDefault(i => i.ItemSkill != null && i.Name == chip.ItemName);
            var skill = _skills.FirstOrDefault(s => s.CharacterName == character.Name && s.SkillName == chip.ItemName.Split('#')[0]);
            if (item == null || item.Quality != (skill?.CurrentLoadLevel ?? 0) + 1
                || !SkillsHelper.CheckAvailableWorkWithItem(Skills(character), item) || !Take(Storage(character), item.Name, 1))
                return false;
            if (skill == null)
                _skills.Add(skill = new UserSkill { CharacterName = character.Name, SkillName = item.Name.Split('#')[0] });
            skill.CurrentLoadLevel = item.Quality;
            return true;
        }

        /// <summary>Queues the next loaded level of a skill, or takes its last queued level off the queue.</summary>
        internal void ChangeLearning(Character character, string skillName, bool toLearning)
        {
            var skill = _skills.FirstOrDefault(s => s.CharacterName == character.Name && s.SkillName == skillName);
            if (skill == null)
                return;
            var queued = LearningSkills(character).Where(l => l.SkillName == skillName).ToList();
            int max = queued.Select(l => l.CurrentLearningLevel).DefaultIfEmpty(skill.Level).Max();
            if (toLearning && max < skill.CurrentLoadLevel)
                _learningSkills.Add(new LearningSkill { CharacterName = character.Name, SkillName = skillName, CurrentLearningLevel = max + 1 });
            else if (!toLearning && max > skill.Level)
                _learningSkills.Remove(queued.Last(l => l.CurrentLearningLevel == max));
            DateTime? end = null;
            foreach (var learning in LearningSkills(character))
            {
                learning.StartDate = end ?? (learning.StartDate <= DateTime.Now ? learning.StartDate : DateTime.Now);
                var item = StaticValues.SkillStatic.First(i => i.Name == learning.SkillName + "#Skills#" + learning.CurrentLearningLevel);
                end = learning.EndDate = learning.StartDate.Value.AddSeconds(SkillsHelper.GetCountOfSecForSkillStudy(item.ItemSkill, learning.CurrentLearningLevel));
            }
        }

        /// <summary>The levels whose learning has ended are learned.</summary>
        internal void FinishLearning(Character character)
        {
            foreach (var learning in LearningSkills(character).Where(l => l.EndDate <= DateTime.Now))
            {
                _skills.First(s => s.CharacterName == character.Name && s.SkillName == learning.SkillName).Level = learning.CurrentLearningLevel;
                _learningSkills.Remove(learning);
            }
        }

        /// <summary>Loads a blueprint from the storage, once.</summary>
        internal bool LoadProductionScheme(Character character, CommonItem blueprint)
        {
            var item = StaticValues.SchemesStatic.FirstOrDefault(i => i.ItemProductionScheme != null && i.Name == blueprint.ItemName);
            var name = blueprint.ItemName.Split('#')[0];
            if (item == null || ProductionSchemes(character).Any(s => s.ProductionSchemeName == name) || !Take(Storage(character), item.Name, 1))
                return false;
            _productionSchemes.Add(new UserProductionScheme { CharacterName = character.Name, ProductionSchemeName = name });
            return true;
        }

        /// <summary>
        /// The lines of the station where the character is, of one type (that of the character's last production there,
        /// else the station's first), each with the end of the production on it.
        /// </summary>
        internal ProductionLine ProductionLines(Character character)
        {
            var lines = SchemeHelper.GetAllProductionLineByStation(StationOf(character));
            var last = _production.LastOrDefault(p => p.CharacterName == character.Name && p.SystemId == character.SystemID && p.InstanceId == character.InstanceID);
            var line = last != null ? SchemeHelper.GetProductionLineByType(lines, SchemeOf(last.ResultItem).LineType) : lines[0];
            line.ProductionEndDateTimeList = Enumerable.Range(0, line.LineCount).Select(number => LineProduction(character, line.LineType, number)?.FinishDateTime ?? DateTime.MinValue).ToList();
            return line;
        }

        /// <summary>Starts the production of a loaded blueprint on a free line of its type: the components leave the storage.</summary>
        internal bool StartProduction(Character character, ProductionTask task)
        {
            var scheme = SchemeOf(task.ResultItemName);
            var line = scheme == null || !character.InStation ? null : SchemeHelper.GetProductionLineByType(SchemeHelper.GetAllProductionLineByStation(StationOf(character)), scheme.LineType);
            var storage = Storage(character);
            if (line == null || task.ProductionLineNumber < 0 || task.ProductionLineNumber >= line.LineCount || LineProduction(character, line.LineType, task.ProductionLineNumber) != null
                || ProductionSchemes(character).All(s => s.ProductionSchemeName != task.ResultItemName)
                || task.Count <= 0 || task.Count > SchemeHelper.GetMaxItemForStartProductionByStorageSource(scheme, storage))
                return false;
            foreach (var (name, count) in new[] { (scheme.Element1Name, scheme.Element1Count), (scheme.Element2Name, scheme.Element2Count),
                (scheme.Element3Name, scheme.Element3Count), (scheme.Element4Name, scheme.Element4Count), (scheme.Element5Name, scheme.Element5Count) })
                if (count > 0)
                    Take(storage, name, count * task.Count);
            var now = DateTime.Now;
            _production.Add(new CurrentProduction
            {
                Id = ++_lastProductionId,
                CharacterName = character.Name,
                ResultItem = task.ResultItemName,
                Count = task.Count,
                StartDateTime = now,
                FinishDateTime = now.AddSeconds(SchemeHelper.GetCountOfSecForProduction(scheme, task.Count)),
                SystemId = character.SystemID,
                InstanceId = character.InstanceID,
                LineNumber = task.ProductionLineNumber
            });
            return true;
        }

        /// <summary>The productions that have ended put their products into the storage of their station.</summary>
        internal void FinishProduction(Character character)
        {
            foreach (var production in Production(character).Where(p => p.FinishDateTime <= DateTime.Now))
            {
                Put(Storage(character.Name, production.SystemId, production.InstanceId), production.ResultItem, production.Count);
                _production.Remove(production);
            }
        }

        private static ProductionScheme SchemeOf(string resultItem) =>
            StaticValues.SchemesStatic.FirstOrDefault(i => i.Name == resultItem + "#Scheme")?.ItemProductionScheme;

        private CurrentProduction LineProduction(Character character, ProductionLineType lineType, int number) =>
            _production.FirstOrDefault(p => p.SystemId == character.SystemID && p.InstanceId == character.InstanceID
                && p.LineNumber == number && SchemeOf(p.ResultItem).LineType == lineType);
    }
}
