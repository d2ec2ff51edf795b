/*
 * One pet entry in a pet-selection list. Initialize stores the panel, pet and UI flag, then
 * Refresh draws the name, the animated sprite and the button labels. In summon UI the summon or
 * unsummon button shows according to the pet's state. A click sends a PET_REQUEST and closes the
 * panel. In the other UI only the first button shows, and clicks do nothing here. A pet `state` of
 * 1 counts as summoned.
 */
using sylefen;
using UnityEngine;

public class PetPrefab : MonoBehaviour
{
    [SerializeField] private UILabel _name;
    [SerializeField] private GameSprite _sprite;
    [SerializeField] private GameObject _selected;
    [SerializeField] private UIImageButton _petSummonBtn;
    [SerializeField] private UIImageButton _petUnSummonBtn;

    private TPet _tPet;
    private Panel_SelectPet _selectPetPanel;
    private bool _isSummonUI;
    private int _mode;

    public bool isSummoned
    {
        // Reads `_tPet` directly, so it needs Initialize to have been given a pet.
        get { return _tPet.state == 1; }
    }

    /// <summary>
    /// True if any pet on the local player is summoned, not only this one.
    /// </summary>
    public bool existsSummonedPet
    {
        get 
        { 
            bool exists = false;

            System.Collections.Generic.List<TPet> pets = GameManager.Get().myPlayer.tplayer.@private.pets;
            for (int i=0; i<pets.Count; i++)
            {
                TPet pet = pets[i];
                if (pet.state == 1)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
    }
    
    public void Initialize(Panel_SelectPet panel, TPet tPet, bool isSummonUI, int mode = (int)Constants.Mode.NORMAL)
    {
        _selectPetPanel = panel;
        _tPet = tPet;
        _isSummonUI = isSummonUI;
        _mode = mode;
        Refresh();
    }
    
    private void Refresh()
    {
        _name.text = Utility.NickColor(_tPet.name, _tPet.nameColor);
        
        ResourceUnit unit = ResourceManager.Get().getUnitByID(_tPet.unitID);
        _sprite.resourceSprite = unit.sprite;
        _sprite.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Bottom;
        // Summoned pets play "down" and others play "down_idle".
        _sprite.actionName = isSummoned ? "down" : "down_idle";
        _sprite.Play(-1);
        _sprite.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
        // Scaled to 2x with a pivot at the bottom, then lowered by 40.
        _sprite.SetOriginPosition(new Vector3(0.0f, -40.0f, 0.0f));

        // The labels depend on the UI: summon and unsummon in summon UI, choose and undo
        // otherwise.
        _petSummonBtn.textLabel.text = _isSummonUI ? LocalizerUtility.Localized("PetSummon") : LocalizerUtility.Localized("Choice");
        _petUnSummonBtn.textLabel.text = _isSummonUI ? LocalizerUtility.Localized("PetUnSummon") : LocalizerUtility.Localized("UndoChoice");

        if (_isSummonUI)
        {
            RefreshSummon(isSummoned);
        }
        else
        {
            RefreshRename();
        }
    }
    
    private void RefreshRename()
    {
        _selected.SetActive(false);
        // Outside summon UI only the first button shows, always enabled and at full colour.
        Utility.SetActive(_petSummonBtn, true);
        Utility.SetActive(_petUnSummonBtn, false);
        _petSummonBtn.isEnabled = true;
        _petSummonBtn.gameObject.GetComponent<UISprite>().color = Color.white;
    }

    private void RefreshSummon(bool summon)
    {
        // The selected marker and the unsummon button show for a summoned pet; the summon button
        // shows otherwise.
        _selected.SetActive(summon);
        Utility.SetActive(_petSummonBtn, !summon);
        Utility.SetActive(_petUnSummonBtn, summon);
        // While any pet is summoned, the summon button is drawn at half alpha.
        _petSummonBtn.gameObject.GetComponent<UISprite>().color = existsSummonedPet ? new Color(1.0f, 1.0f, 1.0f, 0.5f) : Color.white;
    }

    public void OnClickSummon()
    {
        if (_isSummonUI)
        {
            // The null check comes first, so `isSummoned` is never read on a null pet. A pet that
            // is already summoned gets the error alert instead of a request.
            if (_tPet == null || isSummoned)
            {
                GameManager.Get().showAlert(LocalizerUtility.Localized("UnknownError"), Panel_Alert.ButtonType.OKAY, null);
                return;
            }

            Packet packet = new Packet()
            {
                type = Packet.Type.PET_REQUEST,
            };

            // Summon sends the pet's `unitID` as `param1`; the unsummon request below sends no
            // parameter.
            PetRequest petReq = new PetRequest()
            {
                type = (int)Constants.Pet.REQ_SUMMON,
                param1 = _tPet.unitID,
            };

            Utility.AppendValue(packet, petReq);
            ClientManager.SendPacket(packet, true);

            // The panel closes right after sending. This entry does not change its own state here.
            _selectPetPanel.OnClose();
        }
    }

    public void OnClickUnSummon()
    {
        if (_isSummonUI)
        {
            // Unsummon is allowed only for a pet that is currently summoned.
            if (_tPet == null || isSummoned == false)
            {
                GameManager.Get().showAlert(LocalizerUtility.Localized("UnknownError"), Panel_Alert.ButtonType.OKAY, null);
                return;
            }

            Packet packet = new Packet()
            {
                type = Packet.Type.PET_REQUEST,
            };

            PetRequest petReq = new PetRequest()
            {
                type = (int)Constants.Pet.REQ_UNSUMMON,
            };

            Utility.AppendValue(packet, petReq);
            ClientManager.SendPacket(packet, true);

            _selectPetPanel.OnClose();
        }
    }
}
