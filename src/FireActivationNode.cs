/*
 * Adds no behaviour; everything it does comes from ConstructNode.
 */
using UnityEngine;

public class FireActivationNode : ConstructNode
{
}
