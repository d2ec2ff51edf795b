/*
 * Shows a single round's outcome from the local player's point of view. Show picks win, lose or
 * draw art and colours by comparing the winning team with the player's team, and can also show a
 * destroy count. Hide clears the scene's reference and destroys the panel.
 */
using UnityEngine;
using sylefen;

/// <summary>
/// Panel_RoundResult
/// 라운드 결과 창
/// </summary>
public class Panel_RoundResult : MonoBehaviour
{
    [SerializeField]
    private UISprite resultImage;
    [SerializeField]
    private UILabel roundLabel;
    [SerializeField]
    private UISprite infoImage;
    [SerializeField]
    private UILabel infoLabel;

    /// <summary>
    /// Round label colours: team 0 uses red, team 1 uses blue, and any non-team winner uses grey.
    /// </summary>
    private static readonly Color RedTeam = new Color(1.0f, 0.03529412f, 0.03529412f);
    private static readonly Color BlueTeam = new Color(0.28627452f, 0.5294118f, 0.9882353f);
    private static readonly Color Draw = new Color(0.8509804f, 0.8509804f, 0.8509804f);

    /// <summary>
    /// 라운드 창 show function
    /// </summary>
    /// <param name="round">진행된 라운드</param>
    /// <param name="winner">승리한 팀, 무승부이면 -1</param>
    /// <param name="destroy">결계 파괴 횟수, 생존자 결계 파괴는 -1</param>
    public void Show(int round, int winner, int destroy = -1)
    {
        gameObject.SetActive(true);

        // The panel is activated before this lookup, so if the local player is not in the room it
        // stays visible with whatever it showed before.
        TPlayer player = Scene_Game.Get().room.GetTPlayerByID(Scene_Game.Get().player.unitInfo.playerID);
        if (player == null)
        {
            return;
        }
        int team = player.game.team;
        roundLabel.color = team == 0 ? Panel_RoundResult.RedTeam : Panel_RoundResult.BlueTeam;

        // Example: winner 0 with local team 1 shows blue_lose. Any winner other than 0 or 1, such
        // as -1, shows draw and overrides the team colour.
        switch (winner)
        {
            case 0:
                resultImage.spriteName = team == 0 ? "red_win" : "blue_lose";
                break;
            case 1:
                resultImage.spriteName = team == 1 ? "blue_win" : "red_lose";
                break;
            default:
                resultImage.spriteName = "draw";
                roundLabel.color = Panel_RoundResult.Draw;
                break;
        }
        resultImage.MakePixelPerfect();

        roundLabel.text = string.Format("Round {0}", round);

        // The info row appears only for destroy counts of zero or more; its sprite depends on
        // whether the local team won.
        Utility.SetActive(infoImage, destroy >= 0);
        if (destroy >= 0)
        {
            infoImage.spriteName = winner == team ? "mc_gra_a" : "mc_gra_b";
            infoLabel.text = string.Format("{0}: {1}", LocalizerUtility.L("SwitchDestroy"), destroy);
        }
    }

    /// <summary>
    /// 라운드 창 hide function
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        Scene_Game.Get().roundResultPanel = null;
        Destroy(gameObject);
    }
}
