/*
 * Asset that holds one count, additionalZombies, and has no behaviour.
 */
using UnityEngine;

public class ContinueSettings : ScriptableObject {
    public int additionalZombies;
}
