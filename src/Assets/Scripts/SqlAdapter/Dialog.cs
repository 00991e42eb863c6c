/*
 * Data types for NPC dialogs: a DialogTree holds DialogNodes, each with text codes, phrases and an
 * optional current mission, and a PhraseReference points at a node by id, gated by DialogCondition
 * entries. PhraseReferences, PhraseMissions, Conditions and Phrase_old.PhraseContainer are
 * excluded from JSON serialization. Dialog_old and Phrase_old form a separate model keyed by
 * integer phrase ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class DialogNode
    {
        public const string DialogKey_BB = "BB";
        public string TreeName;
        public string NodeName;
        public Agent NPC;

        public List<TextCode> CurrentNodeTextId = new List<TextCode>();

        public List<TextCode> Phrases = new List<TextCode>();


		[JsonIgnore]
		public List<PhraseReference> PhraseReferences = new List<PhraseReference>();

		[JsonIgnore]
		public List<MissionInfo> PhraseMissions = new List<MissionInfo>();

		public MissionInfo CurrentMission;
	}

	public class PhraseReference
	{
		public string TreeName;

		public string DialogNodeId;
		[Newtonsoft.Json.JsonIgnore]
		public List<DialogCondition> Conditions = new List<DialogCondition>();

		/// <summary>
		/// The constructor sets only DialogNodeId; TreeName stays null.
		/// </summary>
		public PhraseReference(string dialodNodeName)
		{
			DialogNodeId = dialodNodeName;
		}
	}

	public class DialogCondition
	{
		public DialogConditionType ConditionType;
		public int IntValue;
		public string ConditionKey;
	}

	public class DialogTree
	{
		public string TreeName;
		public Agent NPC;
		public List<DialogNode> Nodes = new List<DialogNode>();
	}

	public class Dialog_old
    {
        public PhraseType NodeType;
        public int NpcPhraseId;
        public Agent NPC;
        public List<Phrase_old> Phrases = new List<Phrase_old>();
        public MissionInfo DialogContainer;
    }

    public class Phrase_old
    {
        public PhraseType ToNodeType;
        public int PhraseId;
        public bool IsDynamicPhrase;

        [Newtonsoft.Json.JsonIgnore]
        public MissionInfo PhraseContainer;
    }
}
