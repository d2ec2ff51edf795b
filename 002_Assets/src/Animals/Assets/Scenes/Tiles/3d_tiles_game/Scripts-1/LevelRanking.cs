/*
 * Data rows for ranking lists, marked Serializable so that JsonUtility can fill them from each
 * object of a server reply. RankingBase holds the rank, name and value that every row shares, and
 * each subclass adds the fields of one ranking kind. Field names must match the reply's keys,
 * because keys without a matching field are ignored and fields without a matching key keep their
 * defaults.
 */
using UnityEngine;

[System.Serializable]
public class RankingBase {
    public int rank;
    public string name;
    public int value;
}

[System.Serializable]
public class LevelRanking : RankingBase {
    public int level;
    public int exp;
}

[System.Serializable]
public class PersonalLadderRanking : RankingBase {
    public int level;
    public int exp;
    public int player_id;
    public int ladderLevel;
}

[System.Serializable]
public class ClanLadderRanking : RankingBase {
    public int mark0ID;
    public string mark0Color;
    public int mark1ID;
    public string mark1Color;
    public int score;
    public int ladderLevel;
    public int clan_id;
}

[System.Serializable]
public class StoryModeRanking : RankingBase {
    public string type;
    public string members;
    public int round;
    public int score;
    public int player1_id;
    public int player2_id;
    public int player3_id;
    public int player4_id;
}

[System.Serializable]
public class SingleStoryModeRanking : RankingBase {
    public int player_id;
    public float time; 
    public int mode_type;
}
