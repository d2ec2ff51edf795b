/*
 * Lets the player drag and resize the on-screen controller and two skill buttons, and keeps them
 * inside the screen. It also saves and loads their position and scale in PlayerPrefs.
 * ReloadController reads the saved values, using the defaults where none exist. The release and
 * enlarge handlers call CheckOverBoundary, which tweens an object back inside its allowed area.
 * The reduce handlers only change the working scale. OnClickConfirm writes the working values,
 * OnClickReset writes the defaults and reloads, and OnBack drops unsaved edits before confirming.
 * Init must run first, because the boundary check reads the camera and UIRoot from the stored
 * scene.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Panel_ControllerSetting : PopupPanel
{
    /// <summary>
    /// Limits for the scale buttons; each press moves the scale by 0.1 between these bounds.
    /// </summary>
    private static float MAX_SCALE_RATIO = 1.5f;
    private static float MIN_SCALE_RATIO = 0.5f;
    /// <summary>
    /// Every per-object array here is indexed by controllerIdx, skill0BtnIdx and skill1BtnIdx, so
    /// the defaults and the PlayerPrefs keys must stay in that order.
    /// </summary>
    public static Vector3[] posDefault = new Vector3[] { new Vector3(164.6667f, 151f, 0f), new Vector3(-153.2564f, 140f, 0f), new Vector3(-82.21f, 116f, 0f) };
    public static float[] scaleDefault = new float[] { 1f, 1.3f, 0.9f };
    public static string[] keyPosX = new string[] { "CONTROLLER_POS_X", "BUTTON0_POS_X", "BUTTON1_POS_X" };
    public static string[] keyPosY = new string[] { "CONTROLLER_POS_Y", "BUTTON0_POS_Y", "BUTTON1_POS_Y" };
    public static string[] keyScale = new string[] { "CONTROLLER_SCALE", "BUTTON0_SCALE", "BUTTON1_SCALE" };
    public const int controllerIdx = 0;
    public const int skill0BtnIdx = 1;
    public const int skill1BtnIdx = 2;

    private Scene_Base scene;

    /// <summary>
    /// go holds the objects that are moved and whose positions are saved; sprite holds the visuals
    /// that are scaled, and their localSize sets the extent that is checked against the screen
    /// edges.
    /// </summary>
    public GameObject[] go;
    public UISprite[] sprite;

    /// <summary>
    /// Working scales: filled by ReloadController, changed by enlarge/reduce, and written to
    /// PlayerPrefs only on confirm.
    /// </summary>
    private float[] scale = new float[3];

    public void Init(Scene_Base scene)
    {
        this.scene = scene;
        ReloadController();
    }

    public void ReloadController()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Missing keys fall back to the defaults; the two-argument Vector3 leaves z at 0.
            go[i].transform.localPosition = new Vector3(PlayerPrefs.GetFloat(keyPosX[i], posDefault[i].x), PlayerPrefs.GetFloat(keyPosY[i], posDefault[i].y));
            scale[i] = PlayerPrefs.GetFloat(keyScale[i], scaleDefault[i]);
            sprite[i].transform.localScale = new Vector3(scale[i], scale[i], 1f);
        }
    }

    public void OnReleaseController()
    {
        OnRelease(controllerIdx);
    }

    public void OnReleaseSkill0()
    {
        OnRelease(skill0BtnIdx);
    }

    public void OnReleaseSkill1()
    {
        OnRelease(skill1BtnIdx);
    }

    private void OnRelease(int objIdx)
    {
        CheckOverBoundary(objIdx);
    }

    private void CheckOverBoundary(int objIdx)
    {
        GameObject g = go[objIdx];
        float curScale = scale[objIdx];
        Camera camera = scene.GetComponent<Camera>();
        // The visible width in UI units is activeHeight times the pixel aspect ratio: a 1920x1080
        // screen with activeHeight 720 gives 1280.
        float aspectRatio = camera.pixelRect.width / camera.pixelRect.height;

        int activeHeight = scene.GetComponent<UIRoot>().activeHeight;
        float activeWidth = activeHeight * aspectRatio;
        // The controller must stay in x 0..activeWidth and the skill buttons in x -activeWidth..0;
        // all three stay in y 0..activeHeight.
        float xMin = objIdx == controllerIdx ? 0f : -activeWidth;
        float xMax = objIdx == controllerIdx ? activeWidth : 0f;
        float yMin = 0f;
        float yMax = activeHeight;
        // Corrections are 0.3 second DOTween moves with snapping off.
        Action<Transform, float, bool> doLocalX = (Transform t, float x, bool force) =>
        {
            t.DOLocalMoveX(x, 0.3f, force);
        };
        Action<Transform, float, bool> doLocalY = (Transform t, float y, bool force) =>
        {
            t.DOLocalMoveY(y, 0.3f, force);
        };

        // left
        float objLeftX = g.transform.localPosition.x - (sprite[objIdx].localSize.x / 2f) * curScale;
        float d = xMin - objLeftX;
        if (d > 0f)
        {
            // The tween has only just started, so the later checks still read the position at
            // release time.
            doLocalX(g.transform, g.transform.localPosition.x + d, false);
        }

        // right
        float objRightX = g.transform.localPosition.x + (sprite[objIdx].localSize.x / 2f) * curScale;
        // Example: a skill button released at x -20 with a 65 half extent has its right edge at
        // 45, so d is 45 and it tweens to x -65.
        d = objRightX - xMax;
        if (d > 0f)
        {
            doLocalX(g.transform, g.transform.localPosition.x - d, false);
        }

        // bottom
        float objBottomY = g.transform.localPosition.y - (sprite[objIdx].localSize.y / 2f) * curScale;
        d = yMin - objBottomY;
        if (d > 0f)
        {
            doLocalY(g.transform, g.transform.localPosition.y + d, false);
        }

        // top
        float objTopY = g.transform.localPosition.y + (sprite[objIdx].localSize.y / 2f) * curScale;
        d = objTopY - yMax;
        if (d > 0f)
        {
            doLocalY(g.transform, g.transform.localPosition.y - d, false);
        }
    }

    public void OnReduceController()
    {
        OnReduce(controllerIdx);
    }

    public void OnReduceSkill0()
    {
        OnReduce(skill0BtnIdx);
    }

    public void OnReduceSkill1()
    {
        OnReduce(skill1BtnIdx);
    }

    private void OnReduce(int objIdx)
    {
        // The bound is checked before the step, so from 0.6 one press gives about 0.5 and the next
        // press returns early.
        if (scale[objIdx] <= MIN_SCALE_RATIO)
            return;
        // Shrinking only pulls the edges inward under the half-extent rule used by
        // CheckOverBoundary, so no boundary check follows.
        scale[objIdx] -= 0.1f;
        sprite[objIdx].transform.localScale = new Vector3(scale[objIdx], scale[objIdx], 1f);
    }

    public void OnEnlargeController()
    {
        OnEnlarge(controllerIdx);
    }

    public void OnEnlargeSkill0()
    {
        OnEnlarge(skill0BtnIdx);
    }

    public void OnEnlargeSkill1()
    {
        OnEnlarge(skill1BtnIdx);
    }

    private void OnEnlarge(int objIdx)
    {
        if (scale[objIdx] >= MAX_SCALE_RATIO)
            return;
        // Growing can push an edge past the screen, so the boundary check runs after the new scale
        // is applied.
        scale[objIdx] += 0.1f;
        sprite[objIdx].transform.localScale = new Vector3(scale[objIdx], scale[objIdx], 1f);
        CheckOverBoundary(objIdx);
    }

    public void OnClickConfirm()
    {
        for (int i = 0; i < 3; ++i)
        {
            PlayerPrefs.SetFloat(keyPosX[i], go[i].transform.localPosition.x);
            PlayerPrefs.SetFloat(keyPosY[i], go[i].transform.localPosition.y);
            PlayerPrefs.SetFloat(keyScale[i], scale[i]);
        }
        // In single mode the running game scene re-applies the saved layout at once.
        if (Constants.SINGLEMODE)
            Scene_Game.Get().InitControllerSettings();
        this.gameObject.SetActive(false);
    }

    public void OnClickReset()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Writes the defaults rather than only deleting the keys, so the reload that follows
            // shows them.
            PlayerPrefs.SetFloat(keyPosX[i], posDefault[i].x);
            PlayerPrefs.SetFloat(keyPosY[i], posDefault[i].y);
            PlayerPrefs.SetFloat(keyScale[i], scaleDefault[i]);
        }
        ReloadController();
    }

    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }
        // Reloading first discards unsaved drags and resizes; the confirm that follows then
        // re-saves the stored values and hides the panel.
        this.ReloadController();
        this.OnClickConfirm();
        return true;
    }
}
