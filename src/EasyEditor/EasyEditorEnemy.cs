/*
 * Example enemy component whose fields are split by Inspector attributes into Game Designer,
 * Advanced and Basic groups. It carries inspector comments, an image path field, and a method
 * tagged with a tooltip that logs and plays an animation.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyEditor;

namespace EasyEditor
{
public class EasyEditorEnemy : MonoBehaviour
{
    /// <summary>
    /// Only the first field of each group carries the Inspector attribute; the fields after it have
    /// none of their own.
    /// </summary>
    [Inspector(group = "Game Designer Settings")]
    public Color skinColor;
    public float maxSpeed;
    public AnimationCurve attackAnimCurve;
    public Vector3 initialPosition;

    [Inspector(group = "Advanced Settings", groupDescription = "These settings can only be tuned by a programmer. Do not change any of these settings.")]
    [Comment("Target cannot exceed a number of 10.")]
    public List<Bounds> listOfTarget;

    public List<Collider> BodyColliders;

    [Image]
    public string easyEditorImage = "Assets/EasyEditor/Examples/icon.png";
    public float height = 3f;

    [Comment("this option is not optimized for mobiles.")]
    [Inspector(group = "Basic Settings")]
    public bool usePhysic = true;

    /// <summary>
    /// order 1 is below the default of 100 set in InspectorAttribute.
    /// </summary>
    [Inspector(group = "Game Designer Settings", order = 1)]
    [EETooltip("Trigger the fury state")]
    public void GetIntoFuryState()
    {
        Debug.Log("Here starts the fury state !!!");
        // Needs an Animation component on the same object, or this call throws.
        GetComponent<Animation>().Play();
    }

}
}
