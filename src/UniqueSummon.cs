/// <summary>
/// Summons that only one at a time may exist of. Default is not unique.
/// </summary>
public enum UniqueSummon
{
    Default,
    ChickenAtk,
    BabyDragon
}
