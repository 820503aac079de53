/// <summary>
/// Kind of harvestable object; it picks the drop entry in HarvestingDatabase and the harvest statistic.
/// </summary>
public enum HarvestUnitType
{
    Tree,
    Bush,
    DarkHardenedTree,
    HardenedTree,
    DarkTree,
    FruitTree,
    Iron,
    Stone,
    DarkIron,
    DarkSteel,
    DarkStone,
    Steel,
    Chest
}
