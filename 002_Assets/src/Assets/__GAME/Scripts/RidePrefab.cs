/*
 * One ride entry in a ride-selection list. Init stores the panel, ride and item, then Refresh
 * builds the view. It loads a prefab named from the player unit and item, places it above the load
 * button at 2x scale and initialises its `RideUnit`. It then gives every `SpriteRenderer` a "copy"
 * child with an `Image` and a `CloneSpriteRenderer`. The load and unload buttons send a
 * RIDE_REQUEST with the item id and close the panel. A ride `state` of 1 counts as loaded.
 */
using System;
using System.Collections.Generic;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class RidePrefab : MonoBehaviour
{
    [SerializeField] private Text _name;
    [SerializeField] private Image _background;
    [SerializeField] private GameObject _selected;
    [SerializeField] private Image _rideLoadBtn;
    [SerializeField] private Image _rideUnLoadBtn;
    
    private Transform _ride;
    private ResourceItem _item;
    private TRide _tRide;
    private Panel_SelectRide _selectRidePanel;

    private const string PREFAB_PATH = "Data/Sprites/Ride/{0}.prefab";
    private const string SHADOW_NAME = "ride_shadow";

    private bool isLoaded
    {
        get { return _tRide.state == 1; }
    }

    /// <summary>
    /// True if any ride on the local player is loaded, not only this one.
    /// </summary>
    private bool existsLoadedRide
    {
        get
        {
            bool exists = false;

            List<TRide> rides = GameManager.Get().myPlayer.tplayer.@private.rides;
            for (int i=0; i<rides.Count; i++)
            {
                TRide ride = rides[i];
                if (ride.state == 1)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
    }
    
    public void Init(Panel_SelectRide panel, TRide tRide, ResourceItem item)
    {
        _selectRidePanel = panel;
        _item = item;
        _tRide = tRide;

        Refresh();
    }

    private void Refresh()
    {        
        // With no item nothing is drawn, and the name and buttons keep whatever the prefab holds.
        if (_item == null) return;
        
        // The prefab name comes from ResourceManager and fills PREFAB_PATH. For example, name X
        // gives "Data/Sprites/Ride/X.prefab".
        string path = String.Format(PREFAB_PATH, ResourceManager.Get().GetRidePrefabName(
            (PlayerUnit)GameManager.Get().myPlayerUnit, _item));
        
        GameObject assetObj = Utility.LoadResource<GameObject>(path, true);
        
        // If the prefab fails to load there is no ride model, but the name and buttons are still
        // set.
        if (assetObj != null)
        {
            _ride = Instantiate(assetObj).transform;
            _ride.SetParent(transform);
            // Placed second among the entry's children, so it draws above the first child and
            // below the later ones.
            _ride.SetSiblingIndex(1);
            // Sits 30 units above the load button.
            _ride.gameObject.transform.localPosition = _rideLoadBtn.transform.localPosition + new Vector3(0.0f, 30.0f, 0.0f);
            _ride.gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);

            RideUnit rideUnit = _ride.gameObject.GetComponent<RideUnit>();    
            // The ride is set up with the item id and the current player's unit resource.
            rideUnit.Init(_item.id, Scene_Game.Get().player.resourceUnit, false, -1);

            // Passing true makes this include inactive children, so every `SpriteRenderer` in the
            // ride, active or not, gets the extra pieces.
            SpriteRenderer[] shadows = _ride.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < shadows.Length; i++)
            {
                GameObject shadow = shadows[i].gameObject;
                GameObject copy = new GameObject("copy");
                copy.transform.SetParent(shadow.transform);
                // The copy goes first under its renderer. It gets a position of (1,1), unit scale,
                // and an `Image` pivoted at bottom centre.
                copy.transform.SetAsFirstSibling();
                copy.transform.localPosition = Vector2.one;
                copy.transform.localScale = Vector2.one;

                Image image = copy.AddComponent<Image>();
                image.rectTransform.pivot = new Vector2(0.5f, 0.0f);

                shadow.AddComponent<CloneSpriteRenderer>();
            }
        }
        
        _name.text = _item.name;

        RefreshRide(isLoaded);
    }

    public void OnClickLoad()
    {
        // With no item the panel closes without sending anything; unload does the same.
        if (_item == null)
        {
            _selectRidePanel.OnClose();
            return;
        }        

        Packet packet = new Packet()
        {
            type = Packet.Type.RIDE_REQUEST,
        };
        // Load and unload send the same item id and differ only in the request type.
        RideRequest req = new RideRequest()
        {
            type = (int)Constants.Ride.REQ_LOAD,
            itemID = _item.id,
        };
        Utility.AppendValue(packet, req);
        ClientManager.SendPacket(packet, true);
        
        _selectRidePanel.OnClose();
    }

    public void OnClickUnLoad()
    {
        if (_item == null)
        {
            _selectRidePanel.OnClose();
            return;
        }        

        Packet packet = new Packet()
        {
            type = Packet.Type.RIDE_REQUEST,
        };
        RideRequest req = new RideRequest()
        {
            type = (int)Constants.Ride.REQ_UNLOAD,
            itemID = _item.id,
        };
        Utility.AppendValue(packet, req);
        ClientManager.SendPacket(packet, true);

        _selectRidePanel.OnClose();
    }   

    private void RefreshRide(bool isLoaded)
    {
        // The selected marker and the unload button show for a loaded ride; the load button shows
        // otherwise.
        _selected.SetActive(isLoaded);
        Utility.SetActive(_rideLoadBtn, !isLoaded);
        Utility.SetActive(_rideUnLoadBtn, isLoaded);
    }
}
