/// <summary>
/// Where an NPC was last hit; picks its hurt and death animations. None until a hit box reports.
/// </summary>
public enum DamagedBodyPart
{
    None,
    Head,
    Torso,
    LeftArm,
    RightArm,
    LeftLeg,
    RightLeg
}
