/*
 * Loops a pulsing scale and/or a colour flash on a UI object for as long as it stays active.
 * OnEnable captures the base scale and starts one self-restarting coroutine for each enabled
 * effect. ResetTransform stops both and restores the base scale and the start colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteBounce : MonoBehaviour
{
    [SerializeField,Header("Bounce animation")]
    bool animateScale;
    Vector3 initialScale;
    [SerializeField]
    public float maxScale;
    [SerializeField]
    public float minScale;
    [SerializeField]
    public float animTime;
    [SerializeField]
    bool isFixedScale;
    [SerializeField]
    Vector3 fixedScale;

    [SerializeField, Header("Animate the color")]
    bool animateColor;
    Image image;
    [SerializeField]
    Color32 startAnimColour;
    [SerializeField]
    Color32 endAnimColour;
    [SerializeField] float colorAnimTime;

    /// <summary>
    /// When isFixedScale is off, the base is whatever scale the object has when enabled, so
    /// re-enabling it mid-bounce without ResetTransform bases the next loop on that scale.
    /// </summary>
    void OnEnable()
    {
        if (gameObject.activeSelf)
        {
            if (animateScale)
            {
                if (isFixedScale)
                {
                    initialScale = fixedScale;
                }
                else
                {
                    initialScale = this.transform.localScale;
                }
                StartCoroutine(BounceCo());
            }
            if (animateColor)
            {
                image = gameObject.GetComponent<Image>();
                StartCoroutine(FlashyColourCo());
            }
        }
    }

    public void ResetTransform()
    {
        StopAllCoroutines();
        this.transform.localScale = initialScale;
        if (image)
        {
            image.color = startAnimColour;
        }
    }

    /// <summary>
    /// Scales from minScale to maxScale times the base over animTime, pauses 0.1s, scales back,
    /// pauses, then starts a fresh copy. Lerp clamps t, so the last frame lands exactly on the end
    /// scale. Example: base 1, min 0.9, max 1.1 and animTime 0.5 give a scale of 1.0 at 0.25s.
    /// </summary>
    IEnumerator BounceCo()
    {
        float timer = 0f;
        while (timer < animTime)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(minScale * initialScale, maxScale * initialScale, timer / animTime);
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        timer = 0f;
        while (timer < animTime)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(maxScale * initialScale, minScale * initialScale, timer / animTime);
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        if (gameObject.activeSelf)
        {
            StartCoroutine(BounceCo());
        }
    }

    /// <summary>
    /// Runs the same back-and-forth for the Image colour, over colorAnimTime each way and without
    /// pauses; it needs an Image on this object.
    /// </summary>
    IEnumerator FlashyColourCo()
    {
        float timer = 0f;
        while (timer < colorAnimTime)
        {
            timer += Time.deltaTime;
            image.color  = Color32.Lerp(startAnimColour, endAnimColour, timer / colorAnimTime);
            yield return null;
        }
        timer = 0f;
        while (timer < colorAnimTime)
        {
            timer += Time.deltaTime;
            image.color = Color32.Lerp(endAnimColour, startAnimColour, timer / colorAnimTime);
            yield return null;
        }
        if (gameObject.activeSelf)
        {
            StartCoroutine(FlashyColourCo());
        }
    }
}
