/*
 * Forwards a shot count to the attached counter.
 */
using UnityEngine;

public class FirePoint : MonoBehaviour
{
    public StreetlightCounter counter;

    public void SetShots(int shots)
    {
        counter.SetShot(shots);
    }
}
