/*
 * Fills a fixed array of ranking cells from the room's defense records. The header labels switch
 * between stage and total score in story mode and round and total time otherwise. When there are
 * more records than cells, stripRecords first trims them down, keeping the player's own record.
 * Cells with no record are hidden, the player's own row is green with focus on, and the gold and
 * exp labels show 0 in observer mode.
 */
using System.Collections.Generic;
using sylefen;
using UnityEngine;

public class Panel_TeamResult_Old : MonoBehaviour
{
    public TeamResultCell[] cells;
    public UILabel roundLabel, recordTimeLabel, goldLabel, expLabel, myRankLabel;

    public void initialize() {
        Room room = GameManager.Get().room;

        // stripRecords removes entries from the list it is given, so the room's own
        // `defenseRecords` list is shortened in place.
        List<TDefenseRecord> records = stripRecords(room.troom.defenseRecords);
        int recordIndex = 0;

	    bool storyMode = room.mode == (int)Constants.Mode.DEFENSE_STORY;
        roundLabel.text = storyMode ? LocalizerUtility.Localized("Stage") : LocalizerUtility.Localized("Round");
        recordTimeLabel.text = storyMode ? LocalizerUtility.Localized("TotalScore") : LocalizerUtility.Localized("TotalTime");
                
        for (int i = 0; i < cells.Length; i++)
        {
            TeamResultCell cell = cells[i];

            // Cells beyond the record count are hidden.
            if (recordIndex >= records.Count)
            {
                Utility.SetActive(cell, false);
                recordIndex++;
                continue;
            }

            UILabel members = cell.members,
                round = cell.round, 
                time = cell.time;
            TDefenseRecord record = records[recordIndex];
            
            Utility.SetActive(cell, true);

            // A negative rank shows "-". Otherwise the rank is put into the localized "RankPlace"
            // format.
            cell.rank.text = record.rank < 0 ? "-" : string.Format(LocalizerUtility.Localized("RankPlace"), record.rank);
                
            members.text = record.members;
            members.color = record.mine ? Color.green : Color.white;
                
            round.text = string.Empty + record.round;
            round.color = record.mine ? Color.green : Color.white;
                
            if (storyMode) {
                time.text = record.score.ToString();
            } else {
                time.text = Utility.beautyTime((int) record.time);
            }

            time.color = record.mine ? Color.green : Color.white;
            
            cell.focus.SetActive(record.mine);
            // The medal shows only for ranks above 0.
            cell.medal.SetActive(record.rank > 0);

            // `myRankLabel` is written only if one of the shown records is the player's own.
            // Otherwise it keeps its earlier text.
            if (record.mine) {
                myRankLabel.text = record.rank < 0 ? "-" : string.Format(LocalizerUtility.Localized("RankPlace"), record.rank);
            }

            recordIndex++;
        }
        
        goldLabel.text = (Scene_Game.Get().ObserverMode ? 0 : room.myTPlayer.gameResult.gold).ToString();
        expLabel.text = (Scene_Game.Get().ObserverMode ? 0 : room.myTPlayer.gameResult.exp).ToString();
    }
    
    /// <summary>
    /// Trims the list until it fits in the cells, alternating between the top and the bottom end. A
    /// call with `up` removes the first record unless it is the player's own; the next call removes
    /// the last record under the same rule. For example, with 7 records, 5 cells and the player's
    /// record first, only the last record is removed on each round, leaving the first five.
    /// </summary>
    private List<TDefenseRecord> stripRecords(List<TDefenseRecord> records, bool up = true) {
        // Stops once the count is at or below the number of cells.
        if (records.Count <= cells.Length) {
            return records;
        }

        if (up) {
            if (!records[0].mine) {
                records.RemoveAt(0);
                return stripRecords(records, false);
            }
            
            return stripRecords(records, false);
        }
        
        if (!records[records.Count-1].mine) {
            records.RemoveAt(records.Count-1);
            return stripRecords(records);
        }
        
        return stripRecords(records);
    }
}
