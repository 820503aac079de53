/*
 * Has the same fields and fury method as EasyEditorEnemy, but its Game Designer, Advanced and
 * Basic groups are marked foldable. EasyEditorEnemy3 extends this class with one more field.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyEditor;

namespace EasyEditor
{
public class EasyEditorEnemy2 : MonoBehaviour 
{
    [Inspector(group = "Game Designer Settings", foldable = true)]
    public Color skinColor;
    public float maxSpeed;
    public AnimationCurve attackAnimCurve;
    public Vector3 initialPosition;

	/// <summary>
	/// Here the Comment comes before the Inspector attribute; the order of attributes in source
	/// does not change which ones are attached.
	/// </summary>
	[Comment("Target cannot exceed a number of 10.")]
    [Inspector(group = "Advanced Settings", foldable = true, groupDescription = "These settings can only be tuned by a programmer. Do not change any of these settings.")] 
    public List<Bounds> listOfTarget;

	public List<Collider> BodyColliders;

    [Image]
    public string easyEditorImage = "Assets/EasyEditor/Examples/icon.png";
    public float height = 3f;

	[Comment("this option is not optimized for mobiles.")]
    [Inspector(group = "Basic Settings", foldable = true)]
    public bool usePhysic = true;

    /// <summary>
    /// Its own Inspector attribute leaves foldable at false and sets order 1, below the default of
    /// 100.
    /// </summary>
    [Inspector(group = "Game Designer Settings", order = 1)]
	[EETooltip("Trigger the fury state")]
    public void GetIntoFuryState()
    {
        Debug.Log("Here starts the fury state !!!");
        GetComponent<Animation>().Play();
    }

}
}
