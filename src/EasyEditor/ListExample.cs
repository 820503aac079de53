/*
 * Holds two example components. The first is an enemy whose fields fall into Description, Skills
 * and Personality Inspector groups. The second holds an array of EasyEditorEnemy2 marked
 * Selectable.
 */
#region

using UnityEngine;

#endregion

namespace EasyEditor
{
    public class TabInterfaceEnemy : MonoBehaviour
    {
        public enum EnemyType
        {
            Dwarf,
            Angel,
            Wolf
        }

        /// <summary>
        /// Each group starts at the field with the Inspector attribute.
        /// </summary>
        [Inspector(group = "Description")] public string enemyName;
        public EnemyType type;
        public int age;

        public Color skinColor;

        [Inspector(group = "Skills")] public float speed;
        public int height;
        public bool canJump;

        [Inspector(group = "Personality")] public int charisma;
        public int generosity;
        public int positivism;
    }

    public class EnemyHolder : MonoBehaviour
    {
        /// <summary>
        /// Selectable accepts only fields, which fits this array.
        /// </summary>
        [Selectable] public EasyEditorEnemy2[] enemies;
    }
}
