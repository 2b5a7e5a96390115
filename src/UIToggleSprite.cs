/*
 * Swaps an Image between two sprites by a boolean, and does nothing while no Image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleSprite : MonoBehaviour
{
    public Image image;
    public Sprite spriteOn;
    public Sprite spriteOff;

    public void UpdateSprite(bool on)
    {
        if(image != null)
        {
            image.sprite = on ? spriteOn : spriteOff;
        }
    }
}
