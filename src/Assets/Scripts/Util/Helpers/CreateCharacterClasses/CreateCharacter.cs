/*
 * Request data for a new character: name, avatar, starting class and race.
 */
using SqlAdapter;

namespace SqlAdapter
{
    public class CreateCharacter
    {
        public string CharacterName;
        public int AvatarId;
        public int StartClass { get; set; }
        public int RaceType { get; set; }
    }
}
