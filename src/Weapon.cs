using UnityEngine;

/// <summary>
/// One weapon of the shop, an asset listed in WeaponsInfo. Its name is the name of the weapon's
/// object under the player.
/// </summary>
public class Weapon : ScriptableObject
{
    public string weaponName;
    public Sprite weaponImage;
    public int price;
    public int magazineSize;
    public int ammo;
    public float damage;
    public float inaccuracy;
}
