/*
 * Forwards UI focus changes on a slider or toggle to SettingsCanvas, so the matching label is
 * highlighted while the control has focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SettingsSlider : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    [SerializeField] SettingsElement sliderElement;
    [SerializeField] SettingsCanvas settingsCanvas_ref;
    [SerializeField] Slider slider;
    void Awake()
    {
        slider = gameObject.GetComponent<Slider>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        settingsCanvas_ref.SelectableEffect(sliderElement);
    }

    /// <summary>
    /// Explicit interface implementation; the EventSystem still calls it through IDeselectHandler.
    /// </summary>
    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
        settingsCanvas_ref.DeselectableEffect(sliderElement);
    }
}
