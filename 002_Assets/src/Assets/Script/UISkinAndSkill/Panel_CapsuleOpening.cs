/*
 * Capsule-opening popup. Play shows the panel with the item's name and duration, starts the
 * animation, and reveals the close button two seconds later through a coroutine. Back presses are
 * swallowed while that button is hidden; after that they call End, which hides the panel only once
 * the opened object is active.
 */
using UnityEngine;
using System.Collections;

public class Panel_CapsuleOpening : PopupPanel
{
    public UISprite backgroud;
    public Animation animation;
    public GameObject capsule;
    public GameObject opened;
    public UITexture nameTagSprite;
    public UILabel itemName;
    public UILabel itemTime;
    public GameObject closeBtn;

    public void Play(ResourceItem item, int dayCount)
    {
        Utility.SetActive(this, true);
        closeBtn.SetActive(false);

        this.nameTagSprite.MakePixelPerfect();
        nameTagSprite.transform.localScale = new Vector3(2f, 2f);
        itemName.text = item.name;
        // A count of 3650 days shows the localized "Infinite" text; any other count, such as 30,
        // shows the number followed by the localized day word.
        itemTime.text = dayCount == 3650 ? LocalizerUtility.Localized("Infinite") : dayCount + LocalizerUtility.Localized("Day");
        capsule.SetActive(true);
        opened.SetActive(false);
        animation.Play();

        StartCoroutine(ShowCloseBtn());
    }

    IEnumerator ShowCloseBtn()
    {
        yield return new WaitForSeconds(2f);

        closeBtn.SetActive(true);
    }

    public void End()
    {
        if (Utility.IsActive(opened) == true)
        {
            this.gameObject.SetActive(false);
        }
    }

    public override bool OnBack()
    {
        if (isOpen == false)
            return false;

        // Returning true while the close button is hidden consumes the back press without closing.
        if (Utility.IsActive(closeBtn) == false)
            return true;

        End();

        return true;
    }
}
