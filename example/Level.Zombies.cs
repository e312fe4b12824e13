// The host's part for the zombies: a zombie area to the right of the start of lab_01 (turn right,
// walk toward +x). On the way: a dormant eating zombie that a zombie_enabler wakes, a
// zombie_instantiate point, a lift switch (lab05_lift, on the left of the way) that switches on a
// zombie_spawner with two SpawnPoints, and a Door-tagged BasicDoor with an Animation-driven zombie
// (zombie_move + zombie_controller) behind it.
using UnityEngine;

namespace Example
{
    public static partial class Level
    {
        public static GameObject sleeper, zombiePoint, spawnSwitch, spawnLift, spawner, basicDoor, doorZombie;

        public static void Zombies()
        {
            sleeper = Place(zombiePrefab, new Vector3(14, 0.9f, 1.5f));
            sleeper.GetComponent<ZombieController>().eatOnStart = true;
            zombie_enabler enabler = sleeper.AddComponent<zombie_enabler>();
            enabler.enableDistance = 4;

            zombiePoint = new GameObject("zombie_point");
            zombiePoint.transform.position = new Vector3(24, 0.9f, -3);
            zombie_instantiate point = zombiePoint.AddComponent<zombie_instantiate>();
            point.zombie = zombiePrefab;
            point.distance = 6;

            // The spawner waits, switched off, until the lift switch is used.
            spawner = new GameObject("zombie_spawner");
            foreach (float z in new[] { -10f, 10f })
            {
                GameObject p = Child(spawner, "SpawnPoint", new Vector3(45, 0.9f, z));
                p.tag = "SpawnPoint";
            }
            zombie_spawner s = spawner.AddComponent<zombie_spawner>();
            s.zombies = new[] { zombiePrefab };
            s.spawnSpeed = 5;
            spawner.SetActive(false);

            spawnLift = new GameObject("lift");
            spawnLift.AddComponent<Animator>();
            spawnLift.AddComponent<AudioSource>().clip = Clip("lift", 3);
            spawnSwitch = new GameObject("lift_switch");
            spawnSwitch.transform.position = new Vector3(26, 1.6f, 2);
            Box(spawnSwitch, new Vector3(0.3f, 0.3f, 0.3f));
            lab05_lift sw = spawnSwitch.AddComponent<lab05_lift>();
            sw.lift = spawnLift;
            sw.hg = spawnSwitch.AddComponent<Hightlighter>();
            sw.enableSpawner = true;
            sw.spawner = spawner;

            basicDoor = new GameObject("basic_door");
            basicDoor.tag = "Door";
            basicDoor.transform.position = new Vector3(32, 1.25f, 0);
            Box(basicDoor, new Vector3(0.2f, 2.5f, 2));
            basicDoor.AddComponent<Rigidbody>().isKinematic = true;
            basicDoor.AddComponent<BasicDoor>().health = 30;
            doorZombie = Place(zombie2Prefab, new Vector3(35, 0.9f, 0));
        }
    }
}
