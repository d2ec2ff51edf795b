/*
 * Shows one entry of a notice list as either a text notice or an image notice, keeping its index
 * and link. InitText splits multi-line text into a title and a body. InitImage hides both views
 * until SetImage supplies a texture, after which OnClickImage opens the stored URL. The cell
 * destroys its texture when it is destroyed, so a texture handed to SetImage belongs to the cell.
 */
using UnityEngine;
using System.Text;

public class NoticeCell : MonoBehaviour
{
    public const int TextNotice = 1;
    public const int ImageNotice = 2;

    [SerializeField]
    private GameObject _textNoticeFormat;

    [SerializeField]
    private UILabel _textNoticeTitleLabel;

    [SerializeField]
    private UILabel _textNoticeLabel;

    [SerializeField]
    private UITexture _texture;

    private int _idx;
    private int _noticeType;
    private string _noticeUrl;

    public int index { get { return _idx; } }

    public void InitText(int idx, string text, string url = null)
    {
        _idx = idx;
        _noticeType = NoticeCell.TextNotice;
        _noticeUrl = url;

        _textNoticeFormat.SetActive(true);

        // Lines are split on the platform newline with empty lines dropped; the first line becomes
        // the title and the rest are joined with a blank line between them. Title, a, b gives the
        // body a, blank line, b. The text needs at least one non-empty line for splitContent[0].
        var splitContent = text.Split(new string[]{ System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);

        var contentBuilder = new StringBuilder();
        for (int i = 1; i < splitContent.Length; i++)
        {
            contentBuilder.Append(splitContent[i]);
            if (i != splitContent.Length - 1)
            {
                contentBuilder.AppendLine();
                contentBuilder.AppendLine();
            }
        }

        _textNoticeTitleLabel.text = splitContent[0];
        _textNoticeLabel.text = contentBuilder.ToString();
    }

    public void InitImage(int idx, string url = null)
    {
        _idx = idx;
        _noticeType = NoticeCell.ImageNotice;
        _noticeUrl = url;

        Utility.SetActive(_texture, false);
        _textNoticeFormat.SetActive(false);
    }

    public void SetImage(Texture2D texture)
    {
        _texture.mainTexture = texture;

        Utility.SetActive(_texture, true);
    }

    public void OnClickImage()
    {
        Application.OpenURL(_noticeUrl);
    }

    public void OnDestroy()
    {
        if (_texture != null && _texture.mainTexture != null)
        {
            Object.Destroy(_texture.mainTexture);
        }
    }
}
