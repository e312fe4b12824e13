// The host's part for the weapons. WeaponPrefabs (MakePlayer calls it) gives the player's
// weapon_controller its dirt effect and bullet marks, and makes a worn M1911 prefab. Armoury
// (Lab01 calls it) puts a locker left of the items ahead of the start (walk forward to z=2.6,
// turn left with MouseX=-30, Use, Take all) holding the weapons the level lacks, the worn M1911
// and ammunition, and beyond it a crate to shoot at (turn with MouseX=-20 at the start).
using UnityEngine;

namespace Example
{
    public static partial class Level
    {
        public static GameObject dirtPrefab, markPrefab, armoury, crate;

        static void WeaponPrefabs(weapon_controller wc)
        {
            dirtPrefab = Host.Prefab("dirt");
            markPrefab = Host.Prefab("bullet_mark");
            wc.dirtEffect = dirtPrefab;
            foreach (weapon_controller.Weapon w in wc.weapons) w.bulletMark = markPrefab;
            MakeWeapon<m1911>("M1911_worn", 2, 2, 20, 25);
            prefabs["M1911_worn"].GetComponent<Item>().item_health = 0.3f;
        }

        public static void Armoury()
        {
            armoury = new GameObject("armoury");
            armoury.transform.position = new Vector3(-2, 1, 2.5f);
            Box(armoury, new Vector3(1, 2, 1));
            armoury.AddComponent<Storage>().items = Pick("AssaultRifle", "MP5", "M1911_worn", "Ammo_556", "Ammo_9x19", "Ammo_45", "Ammo_12", "Grenade", "Grenade");

            // Heavy and slowed by drag, so that a shot moves it a little.
            crate = new GameObject("crate");
            crate.transform.position = new Vector3(-4.5f, 1, 2.6f);
            Box(crate, new Vector3(1, 2, 1));
            Rigidbody body = crate.AddComponent<Rigidbody>();
            body.mass = 20;
            body.drag = 5;
        }
    }
}
