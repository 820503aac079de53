/// <summary>
/// Kind of an armour part on an enemy. Only armorBody passes damage to the character.
/// </summary>
public enum CustomEnemyPart
{
    armorBody,
    armorHead,
    shield
}
