/*
 * Runs a puppet-theatre booth mode. On ready the playing client's controller is turned off and the
 * camera is fixed 64 units above the Obj_3118 marker, and touching item tiles 3116 to 3120 turns
 * the controller off again. SetQuestion creates a question animator on the world canvas on first
 * use, then shows or hides it. GameResult does not call the base method and plays its own sounds
 * and notice, counting the game as cleared only in State3End.
 */
using UnityEngine;

/// <summary>
/// [!] 6점
/// [메에에에] 3점
/// [크에에엑] 2점
/// [이히히히히] 1점
/// </summary>
public class Mode54Manager_BOOTH_MODE_FAIRY_TALE : BoothModeManagerBase
{
    Animator _questionAnimator;

    public Mode54Manager_BOOTH_MODE_FAIRY_TALE(Room room) : base(room)
    {
    }

    public override void GameReady()
    {
        base.GameReady();
        if (isMePlaying)
        {
            scene.SetController(false);
            Vector3 pos = scene.terrain.GetObjectPos("Obj_3118") + new Vector3(0, 64);
            scene.followCamera.SetFix(true, pos);
        }
    }

    public override void HandleItemTileTouched(ItemTile itemTile)
    {
        base.HandleItemTileTouched(itemTile);
        if (isMePlaying && itemTile.data.id >= 3116 && itemTile.data.id <= 3120)
        {
            scene.SetController(false);
        }
    }

    public override void GameResult()
    {
        if (state == BoothStateType.State3End)
        {
            AudioController.Play("SE_BOOTH_SUCCESS");
            AudioController.Play("SE_BOOTH_SUCCESS_2");
            ShowBoothNotice(PopupManager.Type.Popup_BoothNoticeClear, 3);
        }
        else
        {
            AudioController.Play("SE_BOOTH_FAIL");
            ShowBoothNotice(PopupManager.Type.Popup_BoothNoticeFail, 3);
        }
    }

    public void SetQuestion(bool set, int type = -1)
    {
        if (_questionAnimator == null)
        {
            var prefab = Resources.Load<Animator>("Animations/EventMode/4thAnniv_PuppetQuestion");
            _questionAnimator = GameObject.Instantiate(prefab);
            var trans = _questionAnimator.transform;
            trans.SetParent(scene.worldCanvas.transform);
            trans.localScale = Vector3.one;
            var uiPos = scene.terrain.GetObjectPos("Obj_3118");
            // Subtracting (0, -64) places it 64 units above the marker; a later call with set true
            // moves it to the player instead.
            trans.localPosition = uiPos - new Vector3(0, -64);
        }

        _questionAnimator.gameObject.SetActive(set);

        if (set)
        {
            _questionAnimator.transform.localPosition = _nowPlayingPlayer.transform.localPosition;
            // The Puppet integer selects the animation; the default type -1 is passed when the
            // caller gives none.
            _questionAnimator.SetInteger("Puppet", type);
        }
    }

    protected override void ShowTimeOutAction()
    {
    }

}
