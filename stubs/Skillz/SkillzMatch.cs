// Stand-in for the Skillz SDK's SkillzSDK.Match and SkillzSDK.Player: a free sandbox match (not cash, 0 entry points) and an anonymous player; no ids, names or match details.
namespace SkillzSDK
{
    public class Match
    {
        public bool? IsCash { get; } = false;
        public float? EntryCash { get; }
        public int? EntryPoints { get; } = 0;
        internal Match() { }
    }

    public class Player
    {
        internal Player() { }
    }
}
