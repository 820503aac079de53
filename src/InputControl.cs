using UnityEngine;

/// <summary>
/// Reads the player's buttons once a frame, so every player script sees the same input state.
/// Holds are true while the button is down; presses only in the frame it went down.
/// </summary>
public class InputControl : MonoBehaviour
{
    [Header("Movement")]
    public bool forwardHold;
    public bool backHold;
    public bool leftHold;
    public bool rightHold;
    public bool sprintHold;
    public bool jumpPress;

    [Header("Weapons")]
    public bool fireHold;
    public bool aimHold;

    [Header("Menus")]
    public bool pausePress;

    void Update()
    {
        forwardHold = Input.GetButton("Forward");
        backHold = Input.GetButton("Back");
        leftHold = Input.GetButton("Left");
        rightHold = Input.GetButton("Right");
        sprintHold = Input.GetButton("Sprint");
        jumpPress = Input.GetButtonDown("Jump");

        fireHold = Input.GetButton("Fire");
        aimHold = Input.GetButton("Aim");

        pausePress = Input.GetButtonDown("Pause");
    }
}
