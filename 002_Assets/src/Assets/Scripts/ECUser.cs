/*
 * Shows a user's name and the first frame of their unit's down_idle action, falling back to the
 * down action when no idle action exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ECUser : MonoBehaviour
{
    public Text nameText;
    public SpriteRenderer spriteRenderer;
    
    public void Set(string name, int unitID)
    {
        nameText.text = name;
        ResourceUnit unit = ResourceManager.Get().getUnitByID(unitID);
        ResourceSprite.Action action = unit.sprite.HasAction("down_idle") ? unit.sprite.actions["down_idle"] :  unit.sprite.actions["down"];
        spriteRenderer.sprite = action.shots[0].sprite;
    }
}
