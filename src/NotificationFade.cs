/*
 * Lives on one notification Text. It waits duration seconds of frame time, fades the text's alpha
 * to zero over fadeDuration, and destroys the object shortly after the fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NotificationFade : MonoBehaviour
{
    [Tooltip("Time before the notification starts fading")]
    public float duration;
    [Tooltip("Time it takes for the notification to disappear after it starts fading")]
    public float fadeDuration;

    Text textComponent;

    private void Start()
    {
        textComponent = GetComponent<Text>();

        StartCoroutine(timeOut());
    }

    IEnumerator timeOut()
    {
        while (duration > 0)
        {
            // duration itself is counted down, so a value of zero or less starts the fade at once.
            duration -= Time.deltaTime;
            
            yield return null;
        }
        textComponent.CrossFadeAlpha(0, fadeDuration, false);

        // The extra 0.1 s lets the fade complete before removal.
        yield return new WaitForSeconds(fadeDuration + 0.1f);

        Destroy(gameObject);
    }
}
