/// <summary>
/// Stages of the final boss fight, in the order they run.
/// </summary>
public enum FinalBossState
{
    Start,
    DestroyThrone,
    Stage1,
    Stage2,
    Stage3,
    Defeated,
    Ending
}
