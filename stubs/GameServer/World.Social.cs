// Stand-in for the game's servers: the social side of the world (the local chat, feedback and votes,
// the news, the station agents with their dialog tree, the pilots' missions and contacts).
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class World
    {
        internal const string Vote = "#VOTE#";
        const string Greeting = "Greeting", Offer = "Offer", NoMission = "NoMission", Taken = "Taken", HandIn = "HandIn", End = "End";

        internal readonly List<ChatMessage> Chat = new List<ChatMessage>();
        internal readonly List<MissionInfo> Missions = new List<MissionInfo>();

        /// <summary>What the pilots wrote in the feedback form, and the votes: the options are the "BOT" rows.</summary>
        internal readonly List<Feedback> Feedbacks = new[] { "Новые корабли#FastIcon#Hangar", "Торговля#FastIcon#Market", "Исследование систем#FastIcon#Maps" }
            .Select(option => new Feedback { CharacterName = "BOT", Text = Vote + option, NewsDate = DateTime.Now }).ToList();

        private readonly List<MyContacts> _myContacts = new List<MyContacts>();
        private readonly Dictionary<string, int> _finishedMissions = new Dictionary<string, int>();
        private readonly Dictionary<string, (Agent Agent, DialogNode Node)> _talks = new Dictionary<string, (Agent, DialogNode)>();
        private List<News> _news;
        private List<Agent> _agents;

        /// <summary>The agents' dialog: a greeting, a delivery offer (or none while the pilot carries the agent's goods), the hand-in, goodbye.</summary>
        internal readonly DialogTree AgentDialog = new DialogTree
        {
            TreeName = "Agent",
            Nodes =
            {
                Node(Greeting, new[] { TextCode.AgentGreeting }, (TextCode.AskForMission, Offer), (TextCode.HandInMission, HandIn), (TextCode.Goodbye, End)),
                Node(Offer, new TextCode[0], (TextCode.TakeMission, Taken), (TextCode.Goodbye, End)),
                Node(NoMission, new[] { TextCode.SorryDontNow }, (TextCode.Goodbye, End)),
                Node(Taken, new[] { TextCode.MissionTaken }, (TextCode.Goodbye, End)),
                Node(HandIn, new[] { TextCode.MissionDone }, (TextCode.Goodbye, End))
            }
        };

        /// <summary>A news item for each station of the map data, the newest last.</summary>
        internal List<News> News => _news ?? (_news = Stations.Select((station, i) => new News
        {
            NewsID = i + 1,
            NewsDate = DateTime.Today.AddDays(i + 1 - Stations.Count),
            Text = "Корпорация " + station.Corporation.Name + " открыла для пилотов станцию " + station.StationName + ".",
            Type = NewsType.Building,
            NewsChannelName = station.StationName
        }).ToList());

        /// <summary>One agent at each station; its deliveries go to the next station of the map data.</summary>
        internal List<Agent> Agents => _agents ?? (_agents = Stations.Select((station, i) => new Agent
        {
            Name = "Агент " + station.StationName,
            Corporation = station.Corporation,
            StationName = station.StationName,
            AgentLevel = 1,
            AvatarId = i + 1,
            SystemIdTo = Stations[(i + 1) % Stations.Count].SystemsID,
            InstanceIdTo = Stations[(i + 1) % Stations.Count].InstanceID
        }).ToList());

        private static DialogNode Node(string name, TextCode[] text, params (TextCode Phrase, string To)[] phrases) => new DialogNode
        {
            TreeName = "Agent",
            NodeName = name,
            CurrentNodeTextId = text.ToList(),
            Phrases = phrases.Select(p => p.Phrase).ToList(),
            PhraseReferences = phrases.Select(p => new PhraseReference(p.To)).ToList()
        };

        /// <summary>News by its number; 0 is the newest; null when there is none.</summary>
        internal News NewsAt(int index)
        {
            var news = index == 0 ? News.LastOrDefault() : News.FirstOrDefault(n => n.NewsID == index);
            if (news != null)
                news.MaxNewsIndex = News.Count;
            return news;
        }

        /// <summary>A vote for an option that a "BOT" row offers, once per pilot and option.</summary>
        internal void VoteFor(string characterName, string option)
        {
            var offered = Feedbacks.FirstOrDefault(f => f.CharacterName == "BOT" && f.Text.StartsWith(Vote + option + "#"));
            if (offered != null && !Feedbacks.Any(f => f.CharacterName == characterName && f.Text == offered.Text))
                Feedbacks.Add(new Feedback { CharacterName = characterName, Text = offered.Text, NewsDate = DateTime.Now });
        }

        internal List<Feedback> Votes() => Feedbacks.Where(f => f.Text.StartsWith(Vote)).ToList();

        internal List<Rating> Rating(Func<string, bool> isOnline)
        {
            return _characters.Select(c => new Rating
            {
                CharacterName = c.Name,
                AvatarId = c.AvatarId,
                CorporationName = c.CorporationName,
                Missions = FinishedMissions(c.Name),
                Total = FinishedMissions(c.Name),
                IsEnterTime = isOnline(c.Name),
                EnterOrExitDateTime = isOnline(c.Name) || c.LastExitDateTime < c.LastEnterDateTime ? c.LastEnterDateTime : c.LastExitDateTime
            }).OrderByDescending(r => r.Total).ToList();
        }

        private int FinishedMissions(string characterName) => _finishedMissions.TryGetValue(characterName, out var count) ? count : 0;

        /// <summary>Pilots who talk in the local chat become each other's contacts; true when they were not yet.</summary>
        internal bool Meet(string characterName, string otherName)
        {
            if (characterName == otherName || _myContacts.Any(c => c.CharacterName == characterName && c.ContactName == otherName))
                return false;
            _myContacts.Add(new MyContacts { CharacterName = characterName, ContactName = otherName });
            _myContacts.Add(new MyContacts { CharacterName = otherName, ContactName = characterName });
            return true;
        }

        /// <summary>The pilots who have this one in their contacts.</summary>
        internal List<string> ContactsKnowing(string characterName) =>
            _myContacts.Where(c => c.ContactName == characterName).Select(c => c.CharacterName).ToList();

        internal List<Contact> MyContactList(string characterName, Func<string, bool> isOnline) =>
            _myContacts.Where(c => c.CharacterName == characterName)
                .Select(c => ContactOf(Pilot(c.ContactName), ContactType.MyContacts, isOnline)).ToList();

        /// <summary>The other pilots of the world.</summary>
        internal List<Contact> Pilots(Character character, Func<string, bool> isOnline) =>
            _characters.Where(c => c != character).Select(c => ContactOf(c, ContactType.Pilots, isOnline)).ToList();

        private static Contact ContactOf(Character pilot, ContactType type, Func<string, bool> isOnline) => new Contact
        {
            CharacterName = pilot.Name,
            ShipName = pilot.CurrentShip.Name,
            AvatarId = pilot.AvatarId,
            ContactType = type,
            InStation = pilot.InStation,
            IsOnline = isOnline(pilot.Name),
            CorporationName = pilot.CorporationName,
            HangarNumber = pilot.CurrentShip.HangarNumber,
            SystemId = pilot.SystemID
        };

        internal List<Agent> AgentsAt(Character character)
        {
            var station = StationOf(character);
            return character.InStation && station != null ? Agents.Where(a => a.StationName == station.StationName).ToList() : new List<Agent>();
        }

        internal List<MissionInfo> MissionsOf(Character character) => Missions.Where(m => m.CharacterName == character.Name).ToList();

        /// <summary>The agent of this station that waits for the pilot's delivery, if any: a station event after docking.</summary>
        internal Agent AgentWaitingFor(Character character) =>
            AgentsAt(character).FirstOrDefault(a => MissionsOf(character).Any(m => m.AgentTo.Name == a.Name));

        /// <summary>Starts a talk with an agent of the pilot's station; null (no dialog) for anyone else.</summary>
        internal DialogNode StartTalk(Character character, string agentName)
        {
            var agent = AgentsAt(character).FirstOrDefault(a => a.Name == agentName);
            return agent == null ? null : Talk(character, agent, Greeting);
        }

        /// <summary>The node that the chosen phrase of the current node leads to; null ends the talk.</summary>
        internal DialogNode Choose(Character character, int phrase)
        {
            if (!_talks.TryGetValue(character.Name, out var talk) || phrase < 0 || phrase >= talk.Node.PhraseReferences.Count)
                return null;
            return Talk(character, talk.Agent, talk.Node.PhraseReferences[phrase].DialogNodeId);
        }

        private DialogNode Talk(Character character, Agent agent, string nodeName)
        {
            _talks.Remove(character.Name);
            if (nodeName == End)
                return null;
            var toHandIn = MissionsOf(character).FirstOrDefault(m => m.AgentTo.Name == agent.Name) ?? MissionsOf(character).FirstOrDefault();
            if (nodeName == Offer && MissionsOf(character).Any(m => m.AgentFrom.Name == agent.Name))
                nodeName = NoMission;
            var template = AgentDialog.Nodes.First(n => n.NodeName == nodeName);
            var node = new DialogNode { TreeName = template.TreeName, NodeName = nodeName, NPC = agent, CurrentNodeTextId = template.CurrentNodeTextId.ToList() };
            for (int i = 0; i < template.Phrases.Count; i++)
            {
                if (template.PhraseReferences[i].DialogNodeId == HandIn && toHandIn == null)
                    continue;
                node.Phrases.Add(template.Phrases[i]);
                node.PhraseReferences.Add(template.PhraseReferences[i]);
            }
            if (nodeName == Offer)
                node.CurrentMission = Delivery(character, agent);
            else if (nodeName == Taken)
            {
                var mission = Delivery(character, agent);
                Missions.Add(mission);
                Put(Storage(character), mission.Item, mission.Count);
            }
            else if (nodeName == HandIn)
                HandInMission(character, toHandIn, node);
            _talks[character.Name] = (agent, node);
            return node;
        }

        /// <summary>Some goods of the item data to take from the agent's station to the station the agent sends pilots to.</summary>
        private MissionInfo Delivery(Character character, Agent agent)
        {
            var from = StationOf(character);
            var to = Stations.First(s => s.SystemsID == agent.SystemIdTo && s.InstanceID == agent.InstanceIdTo);
            return new MissionInfo
            {
                CharacterName = character.Name,
                MissionType = MissionType.DeliveryMission,
                Item = StaticValues.OtherItemsStatic.First(i => i.Group == ItemGroupEnum.Food).Name,
                Count = 5,
                AgentFrom = agent,
                SystemIdFrom = from.SystemsID,
                InstanceIdFrom = from.InstanceID,
                StationFrom = from.StationName,
                AgentTo = Agents.First(a => a.StationName == to.StationName),
                SystemIdTo = to.SystemsID,
                InstanceIdTo = to.InstanceID,
                StationTo = to.StationName,
                LastValidTimeOfStart = DateTime.Now.AddDays(1)
            };
        }

        /// <summary>The mission's conditions are checked by the game's MissionHelper; when they hold, the goods leave the storage.</summary>
        private void HandInMission(Character character, MissionInfo mission, DialogNode node)
        {
            var station = StationOf(character);
            var storage = Storage(character);
            var db = new NetEntities
            {
                Storage = storage.Select(i => new SqlAdapter.Storage { CharacterName = character.Name, StationName = station.StationName, ItemName = i.ItemName, Count = i.Count }).ToList()
            };
            var result = MissionHelper.IsReadyForFinishOnlyCheckOrFinish(mission, station, db, true, character.Name);
            if (result == TextCode.Empty && Take(storage, mission.Item, mission.Count))
            {
                Missions.Remove(mission);
                _finishedMissions[character.Name] = FinishedMissions(character.Name) + 1;
                return;
            }
            node.CurrentNodeTextId = new List<TextCode> { result };
            node.CurrentMission = mission;
        }
    }
}
