/*
 * Scrolls the renderer's main texture vertically at scrollSpeed units per second.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour {

    public Renderer rend;
    public float scrollSpeed = 0.5f;
    
    
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update() {

        // Elapsed time times speed: after 10 s at 0.5 the offset is 5.
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(0f, offset));

    }
}
