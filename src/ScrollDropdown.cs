using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This script is used to navigate with a controller in the menus 
/// </summary>
public class ScrollDropdown : MonoBehaviour {
    /// <summary>
    /// A fraction of the selected toggle's height kept as space from the viewport edge, e.g. 0.3 of
    /// a 40 unit toggle gives 12.
    /// </summary>
    private static float SCROLL_MARGIN = 0.3f; // how close to the top or bottom Toggles should be kept when scrolling

    private ScrollRect sr;

    /// <summary>
    /// Initialize script for controller use
    /// </summary>
    public void Awake(){
        sr = gameObject.GetComponent<ScrollRect>();
    }

    /// <summary>
    /// This function scrolls the view so that the last selected toggle stays visible
    /// </summary>
    public void Update(){
            // Runs every frame and needs a UIRefocus on the EventSystem object with a selection
            // set, or this throws.
            GameObject selected = EventSystem.current.gameObject.GetComponent<UIRefocus>().lastSelected;
 
            if (selected.GetComponent<Toggle>())
            {
                float contentHeight = sr.content.rect.height;
                float viewportHeight = sr.viewport.rect.height;

                // y position of selected toggle relative to top of content box
                float toggleY = selected.transform.localPosition.y;

                // y position of the top and bottom of the selected toggle relative to the top of content box
                float toggleTop = toggleY + selected.GetComponent<RectTransform>().rect.height / 2;
                float toggleBottom = toggleY - selected.GetComponent<RectTransform>().rect.height / 2;

                // y position of the top and bottom of the visible portion of the content window (what we can see through the scroll window) relative to top of content box
                float vpTopY = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
                float vpBottomY = vpTopY + viewportHeight;

                float newScrollPosition;

                // everything is based on y pos of the top of the content box

                // if toggle is too close to or past the bottom of the viewport, scroll down
                if (toggleTop > vpBottomY)
                {
                    newScrollPosition = toggleTop - viewportHeight + selected.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
                }
                    // if toggle is too close to or past the top of the viewport, scroll up
                else if (toggleBottom < vpTopY)
                {
                    newScrollPosition = toggleBottom - selected.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
                }
                else
                {
                    // Toggle already fully in view, so the scroll position is left as it is.
                    return;
                }

                // normalize the y position we want to scroll towards and clamp it to the scroll range, then apply the scroll
                float normalized = (newScrollPosition + contentHeight) / (contentHeight - viewportHeight);
                sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(normalized));
            }
    }
}
