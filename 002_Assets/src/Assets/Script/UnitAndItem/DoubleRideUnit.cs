/*
 * Two-seat vehicle built on RideUnit. Besides the master rider it draws a partner's body in three
 * directional renderers taken from the partner's ride sprites. It keeps the partner's ID so
 * RefreshHumanSkin can fetch the partner again from the game scene. InitInGame attaches the
 * partner, then either relinks it to the master's vehicle or refreshes the partner vehicles. A
 * name tag is shown only when one of the two riders is the local player. MakeDead marks each
 * partner's vehicle dead too, and a partner leaving clears the ID and redraws.
 */
using System;
using UnityEngine;

public class DoubleRideUnit : RideUnit
{
    [SerializeField]
    protected SpriteRenderer partner_humanSprite_Down_Renderer;

    [SerializeField]
    protected SpriteRenderer partner_humanSprite_Up_Renderer;

    [SerializeField]
    protected SpriteRenderer partner_humanSprite_Side_Renderer;

    [SerializeField()]
    protected GameObject nameTag;

    [SerializeField()]
    protected GameLabel nameLabel;

    /// <summary>
    /// Set to -1 when the partner leaves; RefreshHumanSkin looks the partner up by this ID.
    /// </summary>
    private long partnerID;

    public void Init(int id, int masterUnitId, long partnerID, bool makeNGUI = false, int NGUIDepthBase = -1)
    {
        base.Init(id, masterUnitId, makeNGUI, NGUIDepthBase);
        // The tag stays hidden until RefreshNameLabel decides, which InitInGame calls.
        nameTag.SetActive(false); // 인 게임 유닛 스폰 후에 불 수 있도록
    }

    public void InitInGame(int id, PlayerUnit newMaster, PlayerUnit newPartner, bool isTransParent)
    {
        InitInGame(id, newMaster, isTransParent);

        if (newMaster != null)
        {
            // Runs for a null partner, which hides the partner renderers, or for a partner with
            // the master's ID, which is then recorded and drawn.
            if (newPartner == null || master.id == newPartner.id)
            {
                SetPartnerUnit(newPartner);
            }

            if (newPartner != null)
            {
                if (newMaster.id != newPartner.id)
                {
                    // When the IDs differ, the partner is attached to the master's own vehicle
                    // instead.
                    RefreshMaster(master, newPartner);
                }
                else
                {
                    RefreshPartners();
                }
            }
        }

        RefreshNameLabel(newMaster, newPartner);
    }

    // 보통 InitInGame 에서만 씀
    public bool SetPartnerUnit(PlayerUnit partner)
    {
        if (partner != null)
        {
            // A partner already in the list is skipped, so its ID and sprite are set only on the
            // first add; the method returns true in every case.
            if (!partners.Contains(partner))
            {
                partnerID = partner.id;
                partners.Add(partner);

                ResourceSprite partnerSprite = partner.sprite.resourceSprite;

                SetPartnerSprite(partnerSprite);
            }
        }
        else
        {
            SetPartnerSpriteRenderer(false);
        }

        return true;
    }

    private void SetPartnerSprite(ResourceSprite partnerSprite)
    {
        if (partnerSprite == null)
        {
            SetPartnerSpriteRenderer(false);
        }
        else
        {
            SetPartnerSpriteRenderer(true);

            // The side renderer uses the left-facing human image.
            partner_humanSprite_Down_Renderer.sprite = partnerSprite.rideSprite.humanDownSprite;
            partner_humanSprite_Up_Renderer.sprite = partnerSprite.rideSprite.humanUpSprite;
            partner_humanSprite_Side_Renderer.sprite = partnerSprite.rideSprite.humanLeftSprite;
        }
    }

    private void SetPartnerSpriteRenderer(bool set)
    {
        partner_humanSprite_Down_Renderer.gameObject.SetActive(set);
        partner_humanSprite_Up_Renderer.gameObject.SetActive(set);
        partner_humanSprite_Side_Renderer.gameObject.SetActive(set);
    }

    public override void RefreshHumanSkin()
    {
        base.RefreshHumanSkin();

        // The partner is fetched by its stored ID each time rather than taken from the partners
        // list.
        PlayerUnit partner = Scene_Game.Get().GetUnitByID(partnerID) as PlayerUnit;

        if (partner != null)
        {
            ResourceSprite partnerSprite = partner.sprite.resourceSprite;

            SetPartnerSprite(partnerSprite);
        }
        else
        {
            SetPartnerSpriteRenderer(false);
        }
    }

    /// <summary>
    /// 두 유닛 다 isDead 값 변경
    /// </summary>
    public override void MakeDead()
    {
        isDead = true;

        for (int i = 0; i < partners.Count; i++)
        {
            PlayerUnit partner = partners[i];

            if (partner != null && partner.vehicle != null)
            {
                partner.vehicle.MakeDead();
            }
        }

        // Only a vehicle not flagged as partner plays the DIE trigger.
        if (isPartner)
        {
            return;
        }

        rideAnimator.SetTrigger(DIE);
    }

    protected override void RefreshPartners()
    {
        for (int i = 0; i < partners.Count; i++)
        {
            PlayerUnit partner = partners[i];

            if (partner != null && partner.vehicle != null)
            {
                partner.vehicle.SetPartner(true);
                // The partner's vehicle is shown only when it is not flagged as a partner and its
                // rider is not transparent.
                Utility.SetActive(partner.vehicle, !partner.vehicle.isPartner && !partner.isTransparent);
                partner.updateLayout();
            }
        }
    }

    // 2인승, partnerUnit이 고장났을 때 pu에서 rideUnit을 타고 있던 대상을 리프레쉬할 때 사용
    private void RefreshMaster(PlayerUnit unit, PlayerUnit newPartner)
    {
        DoubleRideUnit ru = unit.vehicle as DoubleRideUnit;

        if (ru != null)
        {
            ru.SetPartnerUnit(newPartner);
            unit.updateLayout();
        }
    }

    public void RefreshNameLabel(PlayerUnit newMaster, PlayerUnit newPartner)
    {
        bool bSet = false;

        // The master is checked first, so when both riders are the local player the master's name
        // is shown.
        if (newMaster is MyPlayerUnit)
        {
            bSet = true;
            nameLabel.text = newMaster.unitInfo.name;
        }
        else if (newPartner is MyPlayerUnit)
        {
            bSet = true;
            nameLabel.text = newPartner.unitInfo.name;
        }

        nameTag.SetActive(bSet);

        Utility.SetActive(nameLabel, bSet);
    }

    public void SetNameLabel(bool set)
    {
        Utility.SetActive(nameLabel, set);
    }

    public override bool HandleLeftPartner(PlayerUnit partner)
    {
        bool returnValue = base.HandleLeftPartner(partner);

        if (returnValue == true)
        {
            // Only after the base accepts the leave; RefreshHumanSkin then looks up ID -1 and
            // hides the partner renderers if no unit is found.
            partnerID = -1;
            RefreshHumanSkin();
        }

        return returnValue;
    }
}
