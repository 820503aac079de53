/*
 * Adds a waterSpeed field to the Game Designer group with order 101.
 */
using UnityEngine;
using EasyEditor;

namespace EasyEditor
{
public class EasyEditorEnemy3 : EasyEditorEnemy2 
{
    [Inspector(group = "Game Designer Settings", order = 101)]
    public float waterSpeed;
}
}
