// Stand-in for the first-person player kit the game builds on: the player with its walker, input
// and weapons parts, the weapons' behaviour and the NPCs' AI. The kit's movement, shooting and NPC
// combat are not rebuilt.
using System;
using System.Collections;
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float HitPoints = 100;
    public FPSWalker FPSWalkerComponent;
    public InputControl InputComponent;
    public PlayerWeapons PlayerWeaponsComponent;
}

public class FPSWalker : MonoBehaviour
{
    public bool sprintActive;
}

public class InputControl : MonoBehaviour
{
    public bool sprintHold;
}

public class PlayerWeapons : MonoBehaviour
{
    public GameObject[] weaponOrder;

    /// <summary>Makes that weapon's object the only active one, after one frame.</summary>
    public IEnumerator SelectWeapon(int weaponNumber, bool fromPickup, bool quiet)
    {
        yield return null;
        for (int i = 0; i < weaponOrder.Length; i++)
        {
            weaponOrder[i].SetActive(i == weaponNumber);
        }
    }
}

public class WeaponBehavior : MonoBehaviour
{
    public int bulletsPerClip, bulletsToReload, weaponNumber;
    public float damage, shotSpread;
    int bulletsLeft, ammo;

    // The magazine and the reserve are handed on to the counts that GameController reads.
    public int BulletsLeft { get => bulletsLeft; set => GameController.bulletsLeft = bulletsLeft = value; }
    public int Ammo { get => ammo; set => GameController.ammoLeft = ammo = value; }
}

public class AI : MonoBehaviour
{
    bool dead;

    public event EventHandler Died;

    /// <summary>Stands in for the kit's combat killing this NPC: raises Died once, then leaves.</summary>
    public void Die()
    {
        if (dead)
        {
            return;
        }
        dead = true;
        Died?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);
    }
}
