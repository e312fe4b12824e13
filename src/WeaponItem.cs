/*
 * Item that adds weapon damage and reliability values.
 */
using UnityEngine;

public class WeaponItem : Item {
    public float weaponDamage = 5f;
    public float weaponReliability = 10f;

    private void Start() {
    }

    private void Update() {
    }
}
