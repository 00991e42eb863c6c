/*
 * Holds a character's rating counters and corporation, plus an enter-or-exit flag with its
 * timestamp.
 */
using System;

namespace SqlAdapter
{
    public class Rating
    {
		public string CharacterName;
		public int AvatarId;
		public string CorporationName;
		public int Total;
		public int ShipKill;
		public int Jumps;
		public int Production;
		public int Mining;
		public int Missions;
		public bool IsEnterTime;
		public DateTime EnterOrExitDateTime;
	    
    }
}
