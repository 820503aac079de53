using UnityEngine;

/// <summary>
/// Aiming down the sights: while the aim button is held with a ranged weapon, the main camera zooms
/// to zoomFov, and back to its normal field of view when released.
/// </summary>
public class Ironsights : MonoBehaviour
{
    [Tooltip("Field of view while aiming")]
    public float zoomFov = 40f;
    [Tooltip("Degrees of field of view changed per second")]
    public float zoomSpeed = 150f;

    private Camera cam;
    private float normalFov;
    private InputControl input;
    private PlayerWeapons weapons;

    void Start()
    {
        cam = Camera.main;
        normalFov = cam.fieldOfView;
        input = FindObjectOfType<InputControl>();
        weapons = FindObjectOfType<PlayerWeapons>();
    }

    void Update()
    {
        WeaponBehavior weapon = weapons.CurrentWeaponBehaviorComponent;
        bool aiming = input.aimHold && !weapon.isMelee && weapon.wepIndex != 0;
        cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView, aiming ? zoomFov : normalFov, zoomSpeed * Time.deltaTime);
    }
}
