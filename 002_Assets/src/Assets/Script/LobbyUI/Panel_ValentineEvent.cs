/*
 * Shows Valentine event progress as a slider of a mineral total out of 3000 and a row of marks,
 * one for each success so far. Show draws the current values, sends a CUSTOM_LOBBY_EVENT request
 * of type 1 and then activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class Panel_ValentineEvent : PopupPanel
{
    private int eventSuccessNumber;
    private int valentineMineral;

    [SerializeField]
    private UISlider _slider;
    public GameObject[] marks;

    [SerializeField] private GameObject checkMarkPrefab;

    public void Show()
    {
        Refresh();
        getRewards();
        Utility.SetActive(this, true);
    }

    public void Refresh()
    {
        updateSlider();
        updateMark();
    }

    public void OnClose()
    {
        Utility.SetActive(this, false);
    }

    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }

        OnClose();
        return true;
    }

    private void updateSlider()
    {
        // For example, 1500 minerals fill the slider to 0.5.
        _slider.value = (float)valentineMineral/3000f;
    }

    private void updateMark()
    {
        for(int i = 0; i < marks.Length; i++)
        {
            // Marks with an index below the success count are shown, so a count of 2 lights
            // marks[0] and marks[1].
            marks[i].SetActive(i < eventSuccessNumber);
        }
    }

    private void getRewards()
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.CUSTOM_LOBBY_EVENT;
        CustomLobbyEvent data = new CustomLobbyEvent();
        data.type = 1;
        Utility.AppendValue(packet, data);
        ClientManager.SendPacket(packet, true);
    }
}
