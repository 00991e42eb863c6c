/*
 * Plain data for one contact-list entry: ship, avatar, contact type, station and online state,
 * corporation, hangar and system.
 */
using SqlAdapter;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class Contact
    {
        public string CharacterName;
        public string ShipName;
        public int AvatarId;
        public ContactType ContactType;
        public bool InStation;
        public bool IsOnline;
        public string CorporationName;
        public int HangarNumber;
        public int SystemId;
    }
}
