/*
 * Oscillates the object's scale between a minimum and MaxSize, keeping any mirroring in its
 * starting x and y scale. z follows the scale unless bIs2DObject is set, in which case z stays 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PingPongScaler : MonoBehaviour
{

    public bool bIs2DObject;
    public float MaxSize = 2f;
    public float ScaleTime = 1f;
    public bool isScaling = true;
    float MinX;

    bool xIsNegative;
    bool yIsNegative;

    [SerializeField, Header("Check for custom minimum size")]
    bool customMinSize;
    [SerializeField]
    float customMin;

    public void Start()
    {
        // The minimum is the magnitude of the starting x scale, or customMin when customMinSize is
        // set; the signs are kept separately.
        MinX = transform.localScale.x;
        if (MinX < 0)
        {
            xIsNegative = true;
            MinX *= -1;
        }
        if (transform.localScale.y < 0)
        {
            yIsNegative = true;
        }

        if (customMinSize)
        {
            MinX = customMin;
        }
    }

    void Update()
    {
        if (isScaling)
        {
            // Driven by Time.time, so a full cycle takes 2 × (MaxSize − MinX) × ScaleTime seconds.
            // With MinX 1, MaxSize 2 and ScaleTime 1, the scale is 1.5 at 0.5 s, 2 at 1 s and back
            // to 1 at 2 s.
            var scale = MinX + Mathf.PingPong(Time.time / ScaleTime, MaxSize - MinX);
            transform.localScale = new Vector3(scale * ((!xIsNegative) ? 1 : -1), scale * ((!yIsNegative) ? 1 : -1), (!bIs2DObject) ? scale : 1);
        }
    }
}
