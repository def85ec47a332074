/*
 * Fills the camera view once with decorative entities on the first Update. It places 20 viruses of
 * random size at random viewport points at least 350 units apart, then 100 small points anywhere.
 * All of them get random translucent colors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityBackgroundSpawner : MonoBehaviour {
    public Entity entityPrefab;

    private bool spawned;

    private void Start() {

    }

    private void SpawnEntities() {
        int viruses = 20;
        List<Entity> virusList = new List<Entity>(viruses);
        for (int i = 0; i < viruses; i++) {
            Vector3 pos = Vector3.zero;
            bool shouldRepeat = true;
            int iter = 0;
            while (shouldRepeat) {
                iter++;
                // Each virus gets at most 50 placement tries.
                if (iter > 50) {
                    break;
                }
                shouldRepeat = false;
                pos = Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, 0));
                for (int j = 0; j < virusList.Count; j++) {
                    if ((virusList[j].transform.position - pos).magnitude < 350) {
                        shouldRepeat = true;
                        break;
                    }
                }
            }
            // All tries collided, so this virus is skipped and fewer than 20 may appear.
            if (shouldRepeat) {
                // failed to spawn
                continue;
            }

            Entity ent = Instantiate(entityPrefab);
            ent.transform.position = pos;
            // Only the target size is set, so LateUpdate grows the entity from 0.
            ent.newSize = UnityEngine.Random.Range(50f, 120f);
            ent.type = EntityType.Virus;
            ent.color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 0.4f);
            virusList.Add(ent);
        }

        int points = 100;
        for (int i = 0; i < points; i++) {
            // Points skip the spacing check and may overlap anything.
            Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, 0));

            Entity ent = Instantiate(entityPrefab);
            ent.transform.position = pos;
            ent.newSize = 10;
            ent.type = EntityType.Point;
            ent.color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 0.4f);
        }

    }

    private void Update() {
        // Spawning happens once, on the first frame rather than in Start.
        if (!spawned) {
            spawned = true;
            SpawnEntities();
        }
    }
}
