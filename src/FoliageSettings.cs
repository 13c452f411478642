/*
 * Asset that holds an array of foliage prefab transforms and has no behaviour.
 */
using UnityEngine;

public class FoliageSettings : ScriptableObject {
    public Transform[] foliagePrefabs;
}
