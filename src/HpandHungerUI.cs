/*
 * Draws health, armor and hunger as rows of Image icons under three containers, choosing sprites
 * from spriteSource by fixed indexes. DisplayHearts, DisplayArmor and DisplayMeat split a value
 * into equal slots. Slots fully covered take one sprite, later slots another, and the single
 * partly filled slot picks a quarter or third stage. ChangeHealthIcon and ChangeArmorIcon spawn a
 * spinning fragment whenever an icon drops exactly one stage, and remove it five seconds later.
 * Containers left empty in the inspector are found by child name in Start and in OnValidate.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.UI;

public class HpandHungerUI : MonoBehaviour
{
    [SerializeField]
    GameObject healthIcons;
    [SerializeField]
    GameObject armorIcons;
    [SerializeField]
    GameObject hungerIcons;
    [SerializeField]
    GameObject heartPiece;

    /// <summary>
    /// Indexes used below are 0 to 4 for heart stages, 5 to 8 for meat, 9 to 12 for heart
    /// fragments, 13 to 17 for armor stages and 18 to 21 for armor fragments. Index 17 also marks
    /// heart slots past maxHP, so the array needs at least 22 sprites.
    /// </summary>
    public Sprite[] spriteSource;

    
    void Start () {
		if (!healthIcons)
        {
            // Child names must match exactly, including the space in "Hunger Icons".
            healthIcons = transform.FindChild("HealthIcons").gameObject;
        }
        if (!hungerIcons)
        {
            hungerIcons = transform.FindChild("Hunger Icons").gameObject;
        }
        if (!armorIcons)
        {
            armorIcons = transform.FindChild("ArmorIcons").gameObject;
        }
    }

    
    public void DisplayHearts(float hitPoints, bool starving, float maxHP)
    {

        // There is one heart per 25 HP. starvationHeart is the first slot past maxHP: maxHP 100
        // gives 4, and maxHP 110 gives 5.
        float heartDivider = 25f;
        int emptyHeartNumber = 2;
        int starvationHeart = Mathf.CeilToInt(maxHP / heartDivider);

        // Truncation gives the count of fully covered hearts, so 60 HP gives 2.
        int numberOfHearts = (int)(hitPoints / heartDivider);
        
        if (starving == false)
        {
            for (int i = 0; i < healthIcons.transform.childCount; i++)
            {
                
                Image childIcon = healthIcons.transform.GetChild(i).gameObject.GetComponent<Image>();

                // Slots below the count take sprite 0, the slot at the count shows the remainder,
                // and later slots take sprite 4.
                if (numberOfHearts > i)
                {
                    ChangeHealthIcon(childIcon, 0);
                }
                else if (numberOfHearts == i)
                {
                    // The remainder picks a quarter stage. At 60 HP the remainder is 10, which is
                    // under 12.5, so the slot gets sprite 2. A remainder under 0.01, as at 50 HP,
                    // shows sprite 4.
                    float segmentsController = hitPoints % heartDivider;
                    if (segmentsController < heartDivider / 4) 
                    {
                        if (segmentsController < 0.01f)
                        {
                            ChangeHealthIcon(childIcon, 4);
                        }
                        else
                        {
                            ChangeHealthIcon(childIcon, 3);
                        }
                    }
                    else if (segmentsController < 2 * heartDivider / 4)
                    {
                        ChangeHealthIcon(childIcon, 2);
                    }
                    else if (segmentsController < 3 * heartDivider / 4)
                    {
                        ChangeHealthIcon(childIcon, 1);
                    }
                    else
                    {
                        ChangeHealthIcon(childIcon, 0);
                    }

                }
                else
                {
                    ChangeHealthIcon(childIcon, 4);
                }
                // Resets the grey tint that the starving branch leaves on the upper slots.
                healthIcons.transform.GetChild(i).gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                if (i >= starvationHeart)
                {
                    // This runs after ChangeHealthIcon, so slots past maxHP show sprite 17
                    // whatever the health.
                    healthIcons.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = spriteSource[17];
                }
            }
        }
        else
        {
            // While starving, only the first emptyHeartNumber slots track health; later slots are
            // drawn with sprite 0 in half-alpha grey. For example, 80 HP shows slots 0 and 1
            // covered and the rest greyed.
            for (int i = 0; i < healthIcons.transform.childCount; i++)
            {
                
                Image childIcon = healthIcons.transform.GetChild(i).gameObject.GetComponent<Image>();

                // Hearts from emptyHeartNumber on are drawn full below, so they take the full sprite
                // here too; a partial one first would spawn a falling piece on every redraw.
                if (numberOfHearts > i || i >= emptyHeartNumber)
                {
                    ChangeHealthIcon(childIcon, 0);
                }
                else if (numberOfHearts == i)
                {
                    float segmentsController = hitPoints % heartDivider;
                    if (segmentsController < heartDivider / 4)
                    {
                        if (segmentsController < 0.01f)
                        {
                            ChangeHealthIcon(childIcon, 4);
                        }
                        else
                        {
                            ChangeHealthIcon(childIcon, 3);
                        }
                    }
                    else if (segmentsController < 2 * heartDivider / 4)
                    {
                        ChangeHealthIcon(childIcon, 2);
                    }
                    else if (segmentsController < 3 * heartDivider / 4)
                    {
                        ChangeHealthIcon(childIcon, 1);
                    }
                    else
                    {
                        ChangeHealthIcon(childIcon, 0);
                    }

                }
                else
                {
                    ChangeHealthIcon(childIcon, 4);
                }
                // The grey tint stays until a non-starving call resets it.
                if (i >= emptyHeartNumber)
                {
                    healthIcons.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = spriteSource[0];
                    healthIcons.transform.GetChild(i).gameObject.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                }
                // This runs last, so slots past maxHP show sprite 17 while keeping the grey tint.
                if (i >= starvationHeart)
                {
                    healthIcons.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = spriteSource[17];
                }
            }
        }
    }

    /// <summary>
    /// Uses the same 25-point slots and quarter stages as hearts, with sprites 13 (covered) to 17
    /// (uncovered), and no cap or tint.
    /// </summary>
    public void DisplayArmor(float armorPoints)
    {
        
        float armorDivider = 25f;

        // For example, 40 armor gives 1 covered slot; slot 1 has a remainder of 15, which is under
        // 18.75, so it gets sprite 14.
        int numberOfArmor = (int)(armorPoints /  armorDivider);

        for (int i = 0; i < armorIcons.transform.childCount; i++)
        {
            Image childIcon = armorIcons.transform.GetChild(i).gameObject.GetComponent<Image>();

            if (numberOfArmor > i)
            {
                ChangeArmorIcon(childIcon, 13);
            }
            else if (numberOfArmor == i)
            {

                float segmentsController = armorPoints % armorDivider;
                if (segmentsController < armorDivider / 4)
                {
                    if (segmentsController < 0.01f)
                    {
                        ChangeArmorIcon(childIcon, 17);
                    }
                    else
                    {
                        ChangeArmorIcon(childIcon, 16);
                    }
                }
                else if (segmentsController < 2 * armorDivider / 4)
                {
                    ChangeArmorIcon(childIcon, 15);
                }
                else if (segmentsController < 3 * armorDivider / 4)
                {
                    ChangeArmorIcon(childIcon, 14);
                }
                else
                {
                    ChangeArmorIcon(childIcon, 13);
                }

            }
            else
            {
                ChangeArmorIcon(childIcon, 17);
            }
        }
    }

    /// <summary>
    /// Slots are counted from the missing amount, 100 minus hunger, in steps of 16.666666, so a
    /// hunger of 100 gives 0.
    /// </summary>
    public void DisplayMeat(float hungerPoints)
    {
        float meatDivider = 16.666666f;
        

        int numberOfMeat = (int)((100 - hungerPoints) / meatDivider);

        // The partial slot's stage comes from hunger itself. At hunger 75, the 25 missing gives a
        // count of 1, so slot 0 takes sprite 5. The remainder is 75 % 16.666666, about 8.33, which
        // lies between a third and two thirds, so slot 1 takes sprite 6 and later slots take
        // sprite 8.
        float segmentsController = hungerPoints % meatDivider;

        for (int i = 0; i < hungerIcons.transform.childCount; i++)
        {
            Image childIcon = hungerIcons.transform.GetChild(i).gameObject.GetComponent<Image>();

            if (numberOfMeat > i)
            {
                childIcon.sprite = spriteSource[5];
            }
            else if (numberOfMeat == i)
            {

                // A remainder of about zero shows sprite 8, the same as the slots past the count.
                if (segmentsController > 0.01f)
                {
                    if (segmentsController < meatDivider / 3)
                    {
                        childIcon.sprite = spriteSource[5];
                    }
                    else if(segmentsController < 2 * meatDivider/3)
                    {
                        
                        childIcon.sprite = spriteSource[6];
                    }
                    else
                    {
                        
                        childIcon.sprite = spriteSource[7];
                    }
                    
                }
                else
                {
                    childIcon.sprite = spriteSource[8];
                }
            }
            else
            {
                childIcon.sprite = spriteSource[8];
            }
        }
    }

    /// <summary>
    /// A fragment appears only when the new stage is exactly one past the old sprite, so a jump of
    /// two stages or a rise spawns none. spriteID 0 is excluded because spriteSource[-1] would be
    /// out of range.
    /// </summary>
    private void ChangeHealthIcon(Image iconToChange, int spriteID)
    {
        Sprite previousSprite = iconToChange.sprite;
        iconToChange.sprite = spriteSource[spriteID];

        if (spriteID != 0 && previousSprite == spriteSource[spriteID - 1])
        {
            // The copy is placed at the icon, parented to this object at the icon's scale, and
            // given a random angular velocity in [-1000, 1000]. Its sprite is the stage plus 8, so
            // stage 3 gives 11.
            GameObject heartUIPiece = Instantiate(heartPiece, iconToChange.gameObject.transform.position, iconToChange.gameObject.transform.rotation) as GameObject;
            heartUIPiece.GetComponent<Image>().sprite = spriteSource[spriteID + 8];
            heartUIPiece.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-1000f, 1000f);
            heartUIPiece.transform.SetParent(this.transform);
            heartUIPiece.transform.localScale = iconToChange.transform.localScale;

            StartCoroutine(destroyObject(heartUIPiece));
        }
    }

    /// <summary>
    /// Applies the same rule to armor stages 13 to 17, reusing the heartPiece prefab. The fragment
    /// sprite is the stage plus 4, so stage 14 gives 18.
    /// </summary>
    private void ChangeArmorIcon(Image iconToChange, int spriteID)
    {

        Sprite previousSprite = iconToChange.sprite;
        iconToChange.sprite = spriteSource[spriteID];

        if (spriteID != 0 && previousSprite == spriteSource[spriteID - 1])
        {
            GameObject armorUIPiece = Instantiate(heartPiece, iconToChange.gameObject.transform.position, iconToChange.gameObject.transform.rotation) as GameObject;
            armorUIPiece.GetComponent<Image>().sprite = spriteSource[spriteID + 4];
            armorUIPiece.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-1000f, 1000f);
            armorUIPiece.transform.SetParent(this.transform);
            armorUIPiece.transform.localScale = iconToChange.transform.localScale;

            StartCoroutine(destroyObject(armorUIPiece));
        }

    }

    /// <summary>
    /// Waits five seconds of scaled game time before removing the fragment.
    /// </summary>
    IEnumerator destroyObject(GameObject piece)
    {
        yield return new WaitForSeconds(5);
        Destroy(piece);
    }


    /// <summary>
    /// OnValidate runs in the editor when the component loads or an inspector value changes, so
    /// references are filled in before play.
    /// </summary>
    private void OnValidate()
    {
        LoadReferences();
    }

    private void LoadReferences()
    {
        if (!healthIcons)
        {
            healthIcons = transform.FindChild("HealthIcons").gameObject;
        }
        if (!hungerIcons)
        {
            hungerIcons = transform.FindChild("Hunger Icons").gameObject;
        }
        if (!armorIcons)
        {
            armorIcons = transform.FindChild("ArmorIcons").gameObject;
        }
    }
}
