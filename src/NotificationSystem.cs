/*
 * Stacks text notifications under this transform. Each call spawns a prefab off to the right at
 * (200, 20) and slides it to (0, 20) over half a second. Every existing child slides up to make
 * room.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NotificationSystem : MonoBehaviour {

    public GameObject notificationPrefab;
    [Tooltip("Distance between notifications")]
    public float separation;

    GameObject newNotification;

    public void Notification(string text)
    {
        // Halted slides are restarted below from each child's current position, so earlier moves
        // never fight the new targets.
        StopAllCoroutines();
        for (int i = 0; i < transform.childCount; i++)
        {
            // The new notification is not parented yet, so only older children are counted, and
            // lower indexes go higher. With two children and separation 30, child 0 goes to y 80
            // and child 1 to y 50.
            StartCoroutine(LerpPosition(transform.GetChild(i).GetComponent<RectTransform>(), new Vector2(0, 20 + separation*(transform.childCount - i) ) ));
        }

        newNotification = Instantiate(notificationPrefab);
        newNotification.transform.SetParent(transform);
        newNotification.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 20);

        StartCoroutine(LerpPosition(newNotification.GetComponent<RectTransform>(), new Vector2(0, 20)));

        newNotification.GetComponent<Text>().text = text;
    }

    IEnumerator LerpPosition(RectTransform rect, Vector2 finalPosition)
    {
        Vector2 initialPosition = rect.anchoredPosition;
        float timer = 0;
        // Vector2.Lerp clamps its factor at 1, so after 0.5 s the position equals the target and
        // the loop ends.
        while (rect.anchoredPosition != finalPosition)
        {
            timer += Time.deltaTime;

            rect.anchoredPosition = Vector2.Lerp(initialPosition, finalPosition, timer/0.5f);
           
            yield return null;

            // A child can be destroyed mid-slide; this check after the yield stops the loop in
            // that case.
            if (!rect)
            {
                break;
            }
        }
    }
}
