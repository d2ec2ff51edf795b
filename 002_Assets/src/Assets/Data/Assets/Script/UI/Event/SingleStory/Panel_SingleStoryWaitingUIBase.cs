/*
 * Shared display for single-story popups. For a given episode it fills the image, mode type,
 * title, difficulty stars, clear stamp, best time and coin progress. The values come from the mode
 * manager's per-episode record. Refresh returns without changing anything when there is no game
 * scene, no single-story mode manager, or no record for the episode.
 */
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Panel_SingleStoryWaitingUIBase : PopupBase
{
    [SerializeField]
    protected Image _episodeImage;
    [SerializeField]
    private Text _modeTypeText;
    [SerializeField]
    private Text _episodeText;
    [SerializeField]
    private Image[] _stars;
    [SerializeField]
    private Image _clearStamp;
    [SerializeField]
    private Sprite STAR_FILLED;
    [SerializeField]
    private Sprite STAR_UNFILLED;

    [SerializeField]
    private Text _bestTime;
    private const string NO_RECORD_TIME = "-- : -- ";

    [SerializeField]
    private Image[] _coins;
    [SerializeField]
    private Text _bestCoin;
    [SerializeField]
    private Text _maxCoin;
    [SerializeField]
    private Image _coinStamp;

    protected void Refresh(SingleStoryConstants.Episode episode)
    {
        if (Scene_Game.Get() == null) return;
        Mode39Manager_SINGLE_STORY modeManager = Scene_Game.Get().room.modeManager
        as Mode39Manager_SINGLE_STORY;
        if (modeManager == null) return;
        if (modeManager.episodeRecordDic.ContainsKey((int)episode) == false) return;
        var data = modeManager.episodeRecordDic[(int)episode];
        // The subclass picks the image variant: only the mode-select panel passes true.
        _episodeImage.sprite = SingleStoryConstants.GetImage(episode, this is Panel_SingleStoryModeSelect);
        _modeTypeText.text = SingleStoryConstants.GetModeType(episode);
        _episodeText.text = SingleStoryConstants.GetTitle(episode);
        for (int i = 0; i < _stars.Length; ++i)
        {
            // Stars below the episode level are filled: level 2 with three stars gives filled,
            // filled, unfilled.
            _stars[i].sprite = SingleStoryConstants.GetLevel(episode) > i
                ? STAR_FILLED
                : STAR_UNFILLED;
        }
        Utility.SetActive(_clearStamp, data.hasCleared);
        // playTime counts seconds, and 0 means no record. Example: 125 shows 02:05.
        _bestTime.text = (data.playTime == 0) ? NO_RECORD_TIME : string.Format("{0:00}:{1:00}", (int)data.playTime / 60,
            (int)data.playTime % 60);

        int trophy = data.trophy;
        int maxTrophy = data.maxTrophy;
        // Coins scale with the trophy ratio using integer division: with 3 coins, 7 of 20 trophies
        // gives 21 / 20 = 1 coin.
        int coinCount = (trophy * _coins.Length) / maxTrophy;
        // Any nonzero trophy count shows at least one coin. Example: 2 of 20 with 3 coins gives 6
        // / 20 = 0, raised to 1.
        if (coinCount == 0 && trophy > 0) coinCount = 1;
        for (int i = 0; i < _coins.Length; ++i)
        {
            Utility.SetActive(_coins[i], coinCount > i);
        }
        _bestCoin.text = trophy.ToString();
        _maxCoin.text = string.Format("/ {0}", maxTrophy);
        // The stamp shows only when the trophy count equals the maximum.
        Utility.SetActive(_coinStamp, trophy == maxTrophy);
    }
}
