/*
 * Swaps this Image's sprite to match the active control mode. It listens to ControlManager while
 * enabled and unsubscribes only if the manager still exists.
 */
using Hellmade.Sound;
using UnityEngine;
using UnityEngine.UI;

public class OnControllerChangeScript : MonoBehaviour
{
    Image collectorModeImage;
    [SerializeField] Sprite[] collectorModeSprites = new Sprite[3];

    void OnControlModeChanged(ControlManager.ControlMode newMode)
    {
        // Sprites are indexed by the mode's enum value, and the PC image is drawn half as tall.
        collectorModeImage.sprite = collectorModeSprites[(int)newMode];
        if (newMode == ControlManager.ControlMode.PC)
            collectorModeImage.rectTransform.sizeDelta = new Vector2(1, 0.5f);
        else
            collectorModeImage.rectTransform.sizeDelta = new Vector2(1, 1f);
    }

    void OnDisable()
    {
        if (ControlManager.HasInstance)
            ControlManager.main.onModeChanged -= OnControlModeChanged;
    }

    void OnEnable()
    {
        collectorModeImage = GetComponent<Image>();
        ControlManager.main.onModeChanged += OnControlModeChanged;
    }
}
