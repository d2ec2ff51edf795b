/*
 * Lets the player type a code and sends it to the server as a coupon packet; the panel can also
 * open an external info page in the browser or hide itself.
 */
using UnityEngine;

public class Panel_AnniversaryPassword : MonoBehaviour {
    public UIInput password;

	// Use this for initialization
	public void Init () {
        password.label.text = "암호를 입력하세요.";
        // Clears any previous entry each time the panel is initialised.
        password.value = string.Empty;
	}

    /// <summary>
    /// 설정하기.
    /// </summary>
    public void OnClickConfigure()
    {
        sylefen.Packet packet = new sylefen.Packet();
        packet.type = sylefen.Packet.Type.INPUT_COUPON;

        sylefen.InputCoupon post = new sylefen.InputCoupon();
        // The typed text goes into couponID unchanged.
        post.couponID = password.value;
        Utility.AppendValue(packet, post);

        ClientManager.SendPacket(packet, true);
    }

    /// <summary>
    /// 정보보기.
    /// </summary>
    public void OnClickInfo()
    {
        Application.OpenURL("http://community.example/board/690361");
    }

    public void OnClose()
    {
        Utility.SetActive(this, false);
    }
}
