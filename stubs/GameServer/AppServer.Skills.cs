// Stand-in for the game's app server: skills and their learning, blueprints and production,
// answered from the World's state and the request.
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class AppServer
    {
        partial void HandleSkillsAndProduction(Connection client, Character character, CommandEnum cmd, string json)
        {
            var world = _server.World;
            switch (cmd)
            {
                case CommandEnum.LoadSkill:
                    if (!world.LoadSkill(character, JsonConvert.DeserializeObject<CommonItem>(json)))
                        client.Send(CommandEnum.Error, "Навык нельзя загрузить.");
                    client.Send(CommandEnum.GetMySkills, world.Skills(character));
                    client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    break;
                case CommandEnum.SkillToLearning:
                case CommandEnum.SkillFromLearning:
                    world.ChangeLearning(character, JsonConvert.DeserializeObject<string>(json), cmd == CommandEnum.SkillToLearning);
                    client.Send(CommandEnum.GetMyLearningSkills, world.LearningSkills(character));
                    client.Send(CommandEnum.GetMySkills, world.Skills(character));
                    break;
                case CommandEnum.CheckMyLearningSkills:
                    world.FinishLearning(character);
                    client.Send(CommandEnum.GetMySkills, world.Skills(character));
                    client.Send(CommandEnum.GetMyLearningSkills, world.LearningSkills(character));
                    break;
                case CommandEnum.LoadProductionScheme:
                    if (!world.LoadProductionScheme(character, JsonConvert.DeserializeObject<CommonItem>(json)))
                        client.Send(CommandEnum.Error, "Чертеж нельзя загрузить.");
                    client.Send(CommandEnum.GetMyProductionSchemes, world.ProductionSchemes(character));
                    client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    break;
                case CommandEnum.StartProduction:
                    if (!world.StartProduction(character, JsonConvert.DeserializeObject<ProductionTask>(json)))
                        client.Send(CommandEnum.Error, "Производство нельзя начать.");
                    SendProduction(client, character);
                    break;
                case CommandEnum.CheckMyProduction:
                    world.FinishProduction(character);
                    SendProduction(client, character);
                    break;
            }
        }

        /// <summary>The character's production, and at a station its storage and lines.</summary>
        private void SendProduction(Connection client, Character character)
        {
            client.Send(CommandEnum.GetUserProductionOnLines, _server.World.Production(character));
            if (!character.InStation)
                return;
            client.Send(CommandEnum.StationGetStock, _server.World.Storage(character));
            client.Send(CommandEnum.GetCurrentStationProductionLines, _server.World.ProductionLines(character));
        }
    }
}
