// Stand-in for the game's servers: the system messages (SMS with ChatId "SystemNotification") that the
// client shows on its notification panel: a contact entering or leaving the game, a penalty or a bonus.
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class LoginServer
    {
        /// <summary>
        /// The pilot gets its contact list; the pilots that have it in theirs learn that it entered the game,
        /// unless it was online already (a reconnect).
        /// </summary>
        private void Entered(Connection client, Character character)
        {
            bool wasOnline = _server.PilotsOnline().Any(c => c != client && c.Character.Name == character.Name);
            client.Character = character;
            SendMyContacts(client);
            if (!wasOnline)
                Tell(character, MessageEnum.ContactEnter);
        }

        /// <summary>The pilot's contact list, with who of them is online.</summary>
        private void SendMyContacts(Connection pilot)
        {
            var online = _server.PilotsOnline().Select(c => c.Character.Name).ToList();
            pilot.Send(CommandEnum.GetMyContactList, _server.World.MyContactList(pilot.Character.Name, online.Contains));
        }

        /// <summary>A login connection ended: when it was the pilot's last one, the pilots that have it in their contacts learn it left.</summary>
        internal void Closed(Connection client)
        {
            if (client.Character != null && _server.PilotsOnline().All(c => c.Character.Name != client.Character.Name))
                Tell(client.Character, MessageEnum.ContactExit);
        }

        private void Tell(Character character, MessageEnum messageType)
        {
            // One connection per pilot: after a reconnect the client still reads its older ones too.
            foreach (var pilot in _server.PilotsOnline().GroupBy(c => c.Character.Name).Select(g => g.Last())
                         .Where(c => _server.World.ContactsKnowing(character.Name).Contains(c.Character.Name)))
            {
                SendMyContacts(pilot); // the client looks the contact up in its list
                pilot.Send(CommandEnum.SMS, new ChatMessage
                {
                    Character = character.Name,
                    AvatarId = character.AvatarId,
                    ChatId = "SystemNotification",
                    Text = character.AvatarId.ToString(),
                    MessageType = messageType
                });
            }
        }
    }

    internal sealed partial class AppServer
    {
        /// <summary>What a penalty or a bonus is worth, in credits.</summary>
        private const int ContainerAroundStationCredits = 100;

        /// <summary>The station's zone: the radius within which the client lets a ship dock.</summary>
        private const double StationZone = 1.07;

        /// <summary>Cargo dropped into space in the station's zone is fined; a container picked up there is rewarded.</summary>
        partial void HandleNotifications(Connection client, Character character, CommandEnum cmd, string json)
        {
            if (cmd != CommandEnum.ItemFromCargoToSpace && cmd != CommandEnum.ItemFromContainerToCargo || character.InStation)
                return;
            var station = _server.World.StationOf(character);
            if (station == null || !MathHelper.CheckPointOnCircle(station.X, station.Y, character.X, character.Y, StationZone))
                return;
            bool penalty = cmd == CommandEnum.ItemFromCargoToSpace;
            character.Wallet += penalty ? -ContainerAroundStationCredits : ContainerAroundStationCredits;
            client.Send(CommandEnum.SMS, new ChatMessage
            {
                Character = string.Empty,
                ChatId = "SystemNotification",
                Text = (penalty ? PenaltyAndBonusType.ContainerAroundStationPenalty : PenaltyAndBonusType.ContainerAroundStationBonus) + "#" + ContainerAroundStationCredits,
                MessageType = MessageEnum.PenaltyOrBonus
            });
            client.Send(CommandEnum.Credits, character.Wallet);
        }
    }
}
