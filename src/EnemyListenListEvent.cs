/*
 * Holds a serialized list of Bounds targets and has no runtime logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyEditor;

public class EnemyListenListEvent : MonoBehaviour
{
    [Comment("Bounds will be assigned a default value when added into the list. A debug message will be displayed when removing the bounds from the list. Check the corresponing editor script for more information")]
    public List<Bounds> listOfTarget;
}
