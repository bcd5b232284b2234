using System;
using UnityEngine;

/// <summary>
/// The shop's weapons, in the order of the weapon buttons and of the saved weapon indexes.
/// </summary>
public class WeaponsInfo : ScriptableObject
{
    public Weapon[] weapons;

    public int IndexOf(Weapon weapon)
    {
        return Array.IndexOf(weapons, weapon);
    }
}
