/*
 * Static in-game figure built from a TUnitBase record. HandleTUnitBase sets the body sprite and
 * scale, a name label with an emblem sized to the name, a wing and an aura, and then places the
 * figure through gamePosition. That setter snaps the map position to a 32-unit grid, flips y
 * against the terrain height and derives z from the y ratio. SetName changes the text and resizes
 * the emblem to fit it.
 */
using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class MannequinUnit : MonoBehaviour
{
    private const string DOWN = "down";
    [SerializeField]
    protected GameSprite _sprite;

    [SerializeField]
    private GameLabel _nameLabel;

    [SerializeField]
    private Text _nameLabel2;

    [SerializeField]
    private Image _nameEmblem;

    [SerializeField]
    private GameSprite _wing;

    [SerializeField]
    private GameObject _aura;

    private Vector2 _position;

    /// <summary>
    /// Sprite height after its vertical scale; the placement and aura offsets use it.
    /// </summary>
    public float height { get { return _sprite.height * _sprite.scaleY; } }

    private Vector2 gamePosition
    {
        set
        {
            Terrain2D terrain = Scene_Game.Get().terrain;

            Vector2 position = _position;

            if (position.x != value.x || position.y != value.y)
            {
                // process the location.
                position.x = (int)(value.x / 32) * 32;
                position.y = (int)(value.y / 32) * 32;

                _position = position;
            }


            if (terrain != null)
            {
                float height = terrain.mapHeight;

                // A map height below 32 is replaced by float.MaxValue, which makes the depth ratio
                // nearly 0.
                if (height < 32)
                {
                    height = float.MaxValue;
                }
                double ratio = (double)position.y / (double)height;

                // Example: position (64, 96), map height 1000 and figure height 40 give x = 80, y
                // = 1000 - 96 + 20 - 32 = 892, and z = -200 - 9.6 = -209.6; a larger y gives a
                // more negative z.
                transform.position = new Vector3(position.x + 32 / 2, height - position.y + this.height / 2 - 32, -200f - (float)(100d * ratio));
            }
        }
    }

    public void HandleTUnitBase(TUnitBase tUnitBase, string name, int posX, int posY)
    {
        ResourceUnit resourceUnit = ResourceManager.Get().getUnitByID(tUnitBase.dataID);
        if (resourceUnit != null)
        {
            _sprite.resourceSprite = resourceUnit.sprite;
            _sprite.transform.localScale = Vector2.one;
            // Only scales above 1 are applied; otherwise the sprite keeps a local scale of 1.
            if (resourceUnit.scale > 1f)
            {
                _sprite.SetFixedScale(true, new Vector3(resourceUnit.scale, resourceUnit.scale));
            }
        }

        if (tUnitBase.nameTag > 0)
        {
            Utility.SetActive(_nameLabel, true);
            Utility.SetActive(_nameEmblem, true);

            _nameLabel.text = name;
            _nameLabel.color = Color.yellow;
            _nameLabel.effectColor = Color.black;

            _nameLabel2.text = name;

            ResourceItem resourceItem = ResourceManager.Get().getItemByID(tUnitBase.nameTag);
            Sprite tmpSprite = DataManager.get().GetSprite("NameTag", resourceItem.textureName);
            _nameEmblem.sprite = (tmpSprite == null) ? Resources.Load("Data/DefaultSprites/NameTag_Default", typeof(Sprite)) as Sprite : tmpSprite;

            if (_nameEmblem.sprite != null)
            {
                // The emblem is as wide as the text plus the sprite's left and right borders.
                var frameX = _nameEmblem.sprite.border.x + _nameEmblem.sprite.border.z;
                var labelX = _nameLabel2.preferredWidth + frameX;
                var height = _nameEmblem.sprite.rect.height;

                _nameEmblem.rectTransform.sizeDelta = new Vector2(labelX, height);
                // Raised by half the emblem height divided by the body's Y scale, plus 12, at z
                // -400.
                _nameEmblem.transform.localPosition = new Vector3(0, height / _sprite.transform.localScale.y / 2f + 12f, -400);
            }
            else
            {
                Utility.LogWarning("** " + resourceItem.textureName);
            }
        }
        else
        {
            Utility.SetActive(_nameLabel, false);
            Utility.SetActive(_nameEmblem, false);
        }

        if (tUnitBase.wing > 0)
        {
            ResourceItem resourceItem = ResourceManager.Get().getItemByID(tUnitBase.wing);
            if (resourceItem != null)
            {
                _wing.resourceSprite = resourceItem.sprite;
                Utility.SetActive(_wing, true);
                _wing.actionName = DOWN;
                _wing.Play();
            }
            else
            {
                Utility.SetActive(_wing, false);
            }
        }
        else
        {
            Utility.SetActive(_wing, false);
        }

        if (tUnitBase.aura > 0)
        {
            if (_aura != null)
            {
                // The old aura is destroyed first; if the item or prefab is missing, nothing
                // replaces it.
                Destroy(_aura);
            }

            ResourceItem resourceItem = ResourceManager.Get().getItemByID(tUnitBase.aura);
            if (resourceItem != null)
            {
                GameObject js = Utility.LoadResource<GameObject>(string.Format("{0}{1}", "Data/Sprites/Aura/", resourceItem.prefabName));
                if (js != null)
                {
                    _aura = Instantiate<GameObject>(js);
                    _aura.transform.SetParent(transform);
                    // Placed 2 units above the body's bottom edge, at z 1.
                    _aura.transform.localPosition = new Vector3(0, -this.height / 2 + 2, 1);
                }
            }
        }
        else if (_aura != null)
        {
            Destroy(_aura);
        }

        // Placement comes last, and the setter uses the height that depends on the sprite and
        // scale set above.
        gamePosition = new Vector2(posX, posY);
    }

    public void SetName(string name)
    {
        _nameLabel.text = name;
        _nameLabel2.text = name;

        // Resizes the emblem but keeps the position set in HandleTUnitBase.
        if (_nameEmblem.sprite != null)
        {
            var hSize = _nameEmblem.sprite.border.x + _nameEmblem.sprite.border.z;
            var labelX = _nameLabel2.preferredWidth + hSize;
            var height = _nameEmblem.sprite.rect.height;

            _nameEmblem.rectTransform.sizeDelta = new Vector2(labelX, height);
        }
    }
}
