/*
 * Shows the story-mode result screen. Initialize lets the base class prepare `_players`, then lays
 * each player out on `_playerPodium` and gives every one a role podium. Refresh updates the base
 * content, then writes the episode name, a coloured difficulty label and the exp and gold panels.
 * The stage and score rows both read the room's first defense record. SetPlayer reads
 * `_playerSkinList[i]` for every index of `_players`, so that list must have at least as many
 * entries as there are players once CreateResultPlayer has run.
 */
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Panel_StoryModeResult : Panel_ResultBase
{
    /// <summary>
    /// Difficulty colours, written as 0–255 channel values scaled into 0–1. SetTextUI uses EASY for
    /// `df2Difficulty` 1, HARD for 9 and NORMAL for any other value.
    /// </summary>
    private Color EASY_COLOR = new Color(207 / 255f, 207 / 255f, 207 / 255f);
    private Color NORMAL_COLOR = new Color(222 / 255f, 236 / 255f, 249 / 255f);
    private Color HARD_COLOR = new Color(255 / 255f, 33 / 255f, 33 / 255f);
    /// <summary>
    /// Local offset given to each podium clone under its player's skin.
    /// </summary>
    private Vector3 podiumPos = new Vector3(10.0f, -113.0f, 0.0f);
    /// <summary>
    /// Extra height given to odd-indexed players in the staggered layout that is used when there
    /// are more than four players.
    /// </summary>
    private const float _intervalY = 90.0f;
    
    [SerializeField] private Text _modeName;
    [SerializeField] private Text _modeDifficulty;
    [SerializeField] private GameObject _playerPodium;
    [SerializeField] private GameObject _playerPodiumImages;
    [SerializeField] private GameObject _expLight;
    [SerializeField] private GameObject _goldLight;

    public override void Initialize(RoomResultData roomResultData)
    {
        base.Initialize(roomResultData);
        
        SetPlayer();
    }

    public override void Refresh()
    {
        base.Refresh();
        
        SetTextUI();
    }

    private void SetTextUI()
    {
        TPlayer tPlayer = _roomResultData.MyTPlayer;
        
        ResourceMap mapData = ResourceManager.Get().getMapByID(_roomResultData.TRoom.selectedMap);
        _modeName.text = mapData.GetEpisodeName();
        // The localization key comes from the difficulty number. For example, difficulty 9 looks
        // up "Defense2_Difficulty_9".
        _modeDifficulty.text = LocalizerUtility.Localized(string.Format("Defense2_Difficulty_{0}", mapData.df2Difficulty));
        if (mapData.df2Difficulty == 1)
        {
            _modeDifficulty.color = EASY_COLOR;
        }
        else if (mapData.df2Difficulty == 9)
        {
            _modeDifficulty.color = HARD_COLOR;
        }
        else
        {
            _modeDifficulty.color = NORMAL_COLOR;
        }

        // Puts the difficulty text 5 units to the right of where the mode name's text ends. Using
        // `preferredWidth` makes the gap follow the length of the localized name rather than the
        // width of the box.
        _modeDifficulty.transform.localPosition = _modeName.transform.localPosition + new Vector3(_modeName.preferredWidth + 5.0f, 0f, 0f);

        // In observer mode the exp and gold panels are hidden rather than filled from `MyTPlayer`.
        if (Scene_Game.Get().ObserverMode == true)
        {
            _expLight.SetActive(false);
            _goldLight.SetActive(false);
        }
        else
        {
            SetNumberText(_expLight, _roomResultData.MyTPlayer.gameResult.exp);
            SetNumberText(_goldLight, _roomResultData.MyTPlayer.gameResult.gold);

            // The bonus display is the second child (index 1) of each light object, so the order
            // of those children in the prefab matters.
            CheckBounsData(tPlayer, _expLight.transform.GetChild(1), _goldLight.transform.GetChild(1));
        }
    }

    private void SetPlayer()
    {
        Vector3 position;
        float intervalX = 130.0f;
        for (int i = 0; i < _players.Count; i++)
        {
            // With more than four players they zigzag. Even indices sit at y 20 and odd ones at y
            // 110, spaced 130 apart, so 6 players span x 0 to 650.
            if (_players.Count > 4)
            {
                float valueY = 20.0f;
                if (i % 2 == 1)
                {
                    valueY += _intervalY;
                }

                position = new Vector3(intervalX * i, valueY, 0.0f);
            }
            else
            {
                // With four or fewer players there is one row at y 50, spaced 200 apart.
                intervalX = 200.0f;
                position = new Vector3(intervalX * i, 50.0f, 0.0f);
            }
            
            CreateResultPlayer(_players[i], position, _playerPodium.transform);
            CreatePodium(_players[i], _playerSkinList[i]);
            _playerSkinList[i].SetHighLightScale(0.65f, 0.8f);
        }
        
        // Moves the parent left by half the row span to centre it. For example, 3 players at 200
        // spacing sit at 0, 200 and 400; shifting by 200 gives -200, 0 and 200.
        _playerPodium.transform.localPosition -= new Vector3(intervalX / 2.0f * (_players.Count - 1), 0.0f, 0.0f);
    }

    private void CreatePodium(TPlayer player, SkinGameView playerSkin)
    {
        // The clone goes first among the skin's children, so the UI draws it before, and behind,
        // the other children. Its scale is reset because SetParent keeps the world scale by
        // default.
        GameObject podium = Instantiate(_playerPodiumImages);
        podium.transform.SetParent(playerSkin.transform);
        podium.transform.SetSiblingIndex(0);
        podium.transform.localScale = Vector3.one;
        podium.transform.localPosition = podiumPos;
        // The podium image is chosen by role: role 1 turns on child 0, role 2 turns on child 1,
        // and so on. Roles below 1 or beyond the child count have no matching image.
        Utility.SetActive(podium.transform.GetChild(player.game.role - 1).GetComponent<Image>(), true);
        podium.SetActive(true);
    }

    protected override void StageActiveSetting(string name)
    {
        // Uses the round of the first record, so this expects `defenseRecords` to hold at least
        // one entry.
        CreateResultTextData(name, _roomResultData.TRoom.defenseRecords[0].round);
    }
    
    protected override void ScoreActiveSetting(string name)
    {
        // The score row uses the same first record.
        CreateResultTextData(name, _roomResultData.TRoom.defenseRecords[0].score);
    }
}
