/*
 * Emblem challenge popup. Initialize requests a player info update, fills the gas gauge, and
 * selects the equipped emblem (or 200 when none is equipped). It then draws the detail area and
 * the scrolling grid. The grid list comes from the resource emblems, filtered and sorted by
 * challenge index and acquisition time, then padded with -1 placeholders so the index-1 emblem
 * begins a new row of five. _lastSelectedEmblem holds the selection for both the detail area and
 * the grid callbacks, and IDs 1001 to 1008 are treated as 1000. Equip and unequip only send
 * packets; Refresh redraws both parts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using sylefen;

public class ChallengePanel : PopupPanel
{
    public GameObject information;
    public UILabel name;
    public UISprite emblemSprite;
    public UIProgressBar acheiveProgressBar;
    public UILabel acheivePercent;
    public UILabel gettingDate;
    public UILabel explanation;
    public GameObject equipBtn;
    public GameObject unequipBtn;
    public UIDraggablePanel2 scrollView;
    public UIProgressBar gasProgressBar;
    public UILabel gettableGasRemain;
    /// <summary>
    /// Set only by SelectEmblemUpdate; while it is null, SetInformation and OnClickEquip do
    /// nothing.
    /// </summary>
    ResourceEmblem _lastSelectedEmblem = null;

    /// <summary>
    /// Assigned in Initialize; the other methods read it and expect Initialize to have run first.
    /// </summary>
    MyPlayer myPlayer;

    public void Initialize()
    {
        // The update request is sent without waiting for a reply, and everything below reads the
        // player state as it currently is.
        SendUpdatePacket();
        myPlayer = GameManager.Get().myPlayer;

        SetGasGage();
        var currentEmblemId = myPlayer.tplayer.@public.emblemID;
        // -1 means no emblem is equipped, so emblem 200 is shown selected instead.
        if(currentEmblemId == -1)
            SelectEmblemUpdate(200);
        else
            SelectEmblemUpdate(currentEmblemId);
        SetInformation();
        SetScrollView();
    }

    private void SendUpdatePacket()
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.UPDATE_INFO;
        UpdateInfo info = new UpdateInfo();
        Utility.AppendValue(packet, info);
        ClientManager.SendPacket(packet, true);
    }
    public void SetInformation()
    {
        if (_lastSelectedEmblem == null)
            return;

        var emblem = _lastSelectedEmblem;

        information.SetActive(true);
        this.name.text = emblem.name;

        emblemSprite.atlas = DataManager.@get().newEmblemAtlas;
        emblemSprite.spriteName = GetEmblemSpriteName(emblem);
        emblemSprite.MakePixelPerfect();
        // The detail sprite is drawn at twice its pixel-perfect size; grid cells use 1.5.
        emblemSprite.transform.localScale = new Vector3(2, 2);

        // There are three display states. Void emblems get a grey name, no progress and no
        // buttons. Owned emblems show the date, 100% and either equip or unequip. Others show a
        // progress bar and the floored percentage.
        if (emblem.isVoidEmblem)
        {
            name.text = "[747474]" + GetEmblemIndex(emblem, true) + emblem.name;
            Utility.SetActive(acheiveProgressBar, false);
            Utility.SetActive(acheivePercent, false);
            Utility.SetActive(gettingDate, false);
            unequipBtn.SetActive(false);
            equipBtn.SetActive(false);
        }
        else if (myPlayer.hasValidEmblem(emblem.id))
        {
            name.text = "[EAEA00]" + GetEmblemIndex(emblem, true) + emblem.name;
            Utility.SetActive(acheiveProgressBar, false);
            Utility.SetActive(acheivePercent, true);
            Utility.SetActive(gettingDate, true);
            gettingDate.text = Utility.ToDateFromJava(myPlayer.getEmblemCreatedAt(emblem.id)) + " " + LocalizerUtility.Localized("Get");
            acheivePercent.text = LocalizerUtility.Localized("AcheiveRatio") + " " + "100%";

            // Only one of the two buttons shows: unequip for the equipped emblem, equip for any
            // other owned one.
            if (myPlayer.isCurrentEmblem(emblem.id))
            {
                unequipBtn.SetActive(true);
                equipBtn.SetActive(false);
            }  
            else
            {
                unequipBtn.SetActive(false);
                equipBtn.SetActive(true);
            }

            }
        else
        {
            name.text = "[EAEA00]" + GetEmblemIndex(emblem, true) + emblem.name;
            Utility.SetActive(acheiveProgressBar, true);
            Utility.SetActive(acheivePercent, true);
            Utility.SetActive(gettingDate, false);
            unequipBtn.SetActive(false);
            equipBtn.SetActive(false);
            float ratio = myPlayer.getEmblemAcheivRatio(emblem.id);
            acheiveProgressBar.value = ratio;
            // The percentage is floored, so a ratio of 0.456 shows 45%.
            acheivePercent.text = LocalizerUtility.Localized("AcheiveRatio") + " " + Mathf.Floor(ratio * 100) + "%";
        }
        // Emblem 909's description is a format string filled with the player's name and couple
        // name.
        explanation.text = (emblem.id == 909) ? string.Format(emblem.desc, myPlayer.tplayer.@public.name , myPlayer.tplayer.@public.coupleName) : emblem.desc;
    }

    public void SetScrollView()
    {
        var emblemList = GetEmbelmList();
        scrollView.RemoveAll();
        scrollView.ResetPosition();

        // Only an emblem with challengeIndex 1 triggers padding. Because the list is sorted by
        // index, the -1 entries come before it. If it sits at position 7, (5 - 7 % 5) % 5 = 3
        // placeholders are inserted, moving it to position 10, the start of a row. At position 10
        // the count is 0.
        for (int i = 0; i < emblemList.Count; i++)
        {
            if (emblemList[i].challengeIndex == 1)
            {
                var nullCellCount = (5 - i % 5) % 5; //맨 앞 블록배치를 위한 null 칸 수
                for (int j = 0; j < nullCellCount; j++)
                {
                    ResourceEmblem emblem = new ResourceEmblem(-1);
                    // Inserting at i pushes the emblem forward, and incrementing i keeps i
                    // pointing at it, so the outer loop continues after it.
                    emblemList.Insert(i, emblem);
                    i++;
                }
            }
        }

        // Called for each list item shown, with index pointing into the padded list.
        scrollView.Init(emblemList.Count, (UIListItem listItem, int index) =>
        {
            ChallengeCell cell = listItem.Target.GetComponent<ChallengeCell>();
            ResourceEmblem emblem = emblemList[index];
            // Placeholders only reset the cell and skip all emblem drawing.
            if (emblem.id == -1)
            {
                cell.Init(this, -1, scrollView);
                return;
            }
            UISprite itemBg = cell.background;
            UISprite emblemSprite = cell.emblemSprite;
            UILabel challengeNumber = cell.challengeNumber;
            UIProgressBar acheiveRatio = cell.acheiveRatio;

            itemBg.spriteName = GetCellBackgroundName(emblem);

            if (emblem.isVoidEmblem)
            {
                challengeNumber.text = "[747474]" + GetEmblemIndex(emblem, false);
                Utility.SetActive(acheiveRatio, false);
            }
            else if (myPlayer.hasValidEmblem(emblem.id))
            {
                challengeNumber.text = "[EAEA00]" + GetEmblemIndex(emblem, false);
                Utility.SetActive(acheiveRatio, false);
            }
            else
            {
                challengeNumber.text = "[EAEA00]" + GetEmblemIndex(emblem, false);
                Utility.SetActive(acheiveRatio, true);
                float ratio = myPlayer.getEmblemAcheivRatio(emblem.id);
                acheiveRatio.value = ratio;
            }

            emblemSprite.atlas = DataManager.@get().newEmblemAtlas;
            emblemSprite.spriteName = GetEmblemSpriteName(emblem);
            emblemSprite.MakePixelPerfect();
            emblemSprite.transform.localScale = new Vector3(1.5f, 1.5f);

            // With no selection the choice box keeps whatever state the reused cell had.
            if (_lastSelectedEmblem != null)
            {
                if (emblem.id == _lastSelectedEmblem.id)
                {
                    cell.choiceBox.SetActive(true);
                }
                else
                {
                    cell.choiceBox.SetActive(false);
                }
            }
            // Called last, so the cell turns its visuals back on and takes the emblem after the
            // contents are set.
            cell.Init(this, emblem.id, scrollView);
        });
    }

    List<ResourceEmblem> GetEmbelmList()
    {
        var list = new List<ResourceEmblem>(ResourceManager.Get().emblems);
        // Drops non-challenge emblems (index -1) that the player does not own; owned ones stay and
        // sort first.
        list.RemoveAll(delegate (ResourceEmblem emblem) { return emblem.challengeIndex == -1 && !myPlayer.hasValidEmblem(emblem.id); });
        list.Sort(delegate(ResourceEmblem a, ResourceEmblem b)
        {
            if (a.challengeIndex != b.challengeIndex)
                return a.challengeIndex.CompareTo(b.challengeIndex);

            // Ties on challenge index are ordered by when the player got each emblem, earliest
            // first.
            return myPlayer.getEmblemCreatedAt(a.id).CompareTo(myPlayer.getEmblemCreatedAt(b.id));
        });

        return list;
    }

    public void SetGasGage()
    {
        var list = new List<ResourceEmblem>(ResourceManager.Get().emblems);

        int challengeableEmblemNum = 0;
        int clearedEmblemNum = 0;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].challengeIndex != -1)
            {
                challengeableEmblemNum++;
                if (myPlayer.hasValidEmblem(list[i].id))
                    clearedEmblemNum++;
            }
        }

        // The gauge is cleared over challengeable emblems, with 0 when there are none. For
        // example, 10 cleared of 40 gives 0.25, and the label receives (40 - 10) * 2 = 60.
        this.gasProgressBar.value = challengeableEmblemNum <= 0 ? 0f : (float)clearedEmblemNum / challengeableEmblemNum;
        this.gettableGasRemain.text = string.Format(LocalizerUtility.Localized("NumOfLeft"), ((challengeableEmblemNum - clearedEmblemNum) * 2));
    }

    public void SelectEmblemUpdate(int emblemID)
    {
        // IDs 1001 to 1008 all map to the single 1000 entry, for both the detail area and the
        // highlight.
        if (emblemID >= 1001 && emblemID <= 1008)
            emblemID = 1000;

        _lastSelectedEmblem = ResourceManager.Get().GetEmblemByID(emblemID);

        var cellChildrens = new List<ChallengeCell>();
        this.scrollView.GetComponentsInChildren<ChallengeCell>(cellChildrens);
        
        for (int i = 0; i < cellChildrens.Count; i++)
        {
            // Cells with no emblem, such as placeholders, always get their choice box hidden.
            if (cellChildrens[i].emblem != null && cellChildrens[i].emblem.id == emblemID)
            {
                cellChildrens[i].choiceBox.SetActive(true);
            }
            else
            {
                cellChildrens[i].choiceBox.SetActive(false);
            }
        }
    }

    private string GetEmblemSpriteName(ResourceEmblem emblem)
    {
        // Emblem 1000 takes its sprite from the lobby's current ladder emblem instead of its own
        // image.
        if (emblem.id == 1000) //랭킹 챔피언
            return Scene_Lobby.Get().myCurrentLadderEmblem.spriteName;
        else
        {
            if (myPlayer.hasValidEmblem(emblem.id))
                return emblem.imageName;
            else
            {
                // Unowned emblems use one of two generic sprites, depending on whether they are
                // void.
                if (emblem.isVoidEmblem)
                    return "qm_icon_b";
                else
                    return "qm_icon_a";
            }
        }
    }

    private string GetCellBackgroundName(ResourceEmblem emblem)
    {
        var emblemId = myPlayer.tplayer.@public.emblemID;
        //랭킹챔피언 표시
        if (emblem.id == 1000 && emblemId >= 1001 && emblemId <= 1008)
        {
            return "board_e";
        }
        if (myPlayer.isCurrentEmblem(emblem.id))
            return "board_e";
        else
            return emblem.challengeIndex == -1 ?  "board_f" :"board_a"  ;
    }
    private string GetEmblemIndex(ResourceEmblem emblem, bool withDot = false)
    {
        var index = emblem.challengeIndex;
        // Zero or negative indexes give an empty string. Others are padded to three digits: 7
        // gives "007", or "007. " with the dot, and 1234 stays as it is.
        if (index <= 0)
        {
            return string.Empty;
        }
        var indexStr = index.ToString();
        var length = indexStr.Length;
        for (int i = 0; i < 3 - length; i++)
        {
            indexStr = "0" + indexStr;
        }
        return withDot ? indexStr + ". " : indexStr;
    }

    public void OnClickEquip()
    {
        if (_lastSelectedEmblem == null)
            return;

        var packet = new EquipEmblem
        {
            emblemID = _lastSelectedEmblem.id, 
            unequip = false 
        };
        ClientManager.SendPacket(Packet.Type.EQAUL_EMBLEM, packet);
    }

    public void OnClickUnequip()
    {
        var curEmblemId = myPlayer.tplayer.@public.emblemID;
        // An equipped 1001 to 1008 is unequipped through ID 1000, matching how the panel shows it.
        if (curEmblemId >= 1001 && curEmblemId <= 1008)
        {
            var packet = new EquipEmblem
            {
                emblemID = 1000,
                unequip = true,
            };
            ClientManager.SendPacket(Packet.Type.EQAUL_EMBLEM, packet);
        }
        else
        {
            var packet = new EquipEmblem
            {
                emblemID = curEmblemId,
                unequip = true,
            };
            ClientManager.SendPacket(Packet.Type.EQAUL_EMBLEM, packet);
        }
    }

    public void Refresh()
    {
        SetInformation();
        SetScrollView();
    }

    public override bool OnBack()
    {
        // When closed, returns false so the back press is left to others; otherwise the lobby
        // cancels the challenge view.
        if (!isOpen)
        {
            return false;
        }

        Scene_Lobby.Get().OnCancelChallenge();
        return true;
    }
}
