/*
 * Implements an object that slides away from each hit until its hit count is used up, then
 * explodes in a square area. Hit decides between Push and the explosion. Push picks a direction
 * and limits the slide by a raycast, and the Move coroutine animates the slide. `_moving` blocks a
 * second slide while one is running, though hits still count down during it.
 */
using UnityEngine;
using System.Collections;

public class Explosive : MonoBehaviour
{
    public GameObject flash;
    public int area = 3;
    public int hits;
    public int moveDistance;

    /// <summary>
    /// Counts pushes left: with hits 2 the first two hits push and the third explodes.
    /// </summary>
    protected int _remainingHits;
    protected bool _moving;

    private void Start()
    {
        _remainingHits = hits;
    }

    public void Hit(BulletHitInfo info)
    {
        // When no more hitpoints, explode and hit everything in the area
        if(_remainingHits <= 0)
        {
            // The sphere radius is the square's half-diagonal so all its corners are covered; area
            // 3 gives about 4.24. The loop below trims the result back to a square of half-size
            // area minus 0.1, using each collider's closest bound point.
            float radius = Mathf.Sqrt(area * area + area * area);
            Vector3 point = transform.position;
            Collider[] things = Physics.OverlapSphere(point, radius);

            float size = area - 0.1f;
            for(int i = 0; i < things.Length; i++)
            {
                Vector3 near = things[i].GetComponent<Collider>().ClosestPointOnBounds(point);

                if(Mathf.Abs(near.x - point.x) > size || Mathf.Abs(near.y - point.y) > size)
                {
                    continue;
                }

                ZombieCollision z = things[i].GetComponent<ZombieCollision>();
                if(z)
                {
                    z.Kill(point, (near - point).normalized * 10f);
                    continue;
                }

                DestructibleBox d = things[i].GetComponent<DestructibleBox>();
                if (d)
                {
                    // Passes true, so powerup boxes are destroyed by the blast as well.
                    d.Hit(true);
                    continue;
                }
            }

            StartCoroutine(DoHit());
            return;
        }

        Push(info.point);
    }

    public IEnumerator DoHit()
    {
        flash.SetActive(true);

        // Flash covers the blast square: area 3 gives a scale of 7.
        float size = area * 2 + 1;
        flash.transform.localScale = new Vector3(size, size, size);

        yield return new WaitForSeconds(0.15f);

        Destroy(gameObject);
    }

    protected void Push(Vector3 point)
    {
        // Decremented before the _moving check, so hits during a slide still count toward the
        // explosion.
        _remainingHits--;
        if(_moving)
        {
            return;
        }

        // determine hit position relative to this object
        point = transform.InverseTransformPoint(point);
        // A hit on the positive local x side pushes toward negative x, and vice versa.
        int distance = point.x >= 0 ? -moveDistance : moveDistance;

        Ray ray = new Ray(transform.position, new Vector3(distance > 0 ? 1 : -1, 0, 0));
        RaycastHit hit;

        if(Physics.Raycast(ray, out hit, Mathf.Abs(distance)))
        {
            // Truncates to whole units. With moveDistance 3 and an obstacle 2.6 away the slide
            // becomes 2; an obstacle closer than 1 gives 0 and no move.
            distance = distance > 0 ? (int)hit.distance : -(int)hit.distance;
        }

        if(distance == 0)
        {
            return;
        }

        StartCoroutine(Move(distance));
    }

    protected IEnumerator Move(int distance)
    {
        _moving = true;

        float duration;
        float endTime;

        Transform t = transform;
        Vector3 start = t.position;
        Vector3 end = t.position + new Vector3(distance, 0f, 0f);
        // Takes 0.25 s per unit moved.
        duration = Mathf.Abs(distance) * 0.25f;
        endTime = Time.time + duration;

        Rigidbody rb = GetComponent<Rigidbody>();
        // Kinematic and trigger while the transform is driven directly, restored and woken at the
        // end.
        rb.isKinematic = true;

        Collider c = GetComponent<Collider>();
        c.isTrigger = true;

        float delta;
        while(Time.time < endTime)
        {
            delta = (endTime - Time.time) / duration;
            // Uses delta squared, so the fraction moved is 1 minus delta squared: fast at first
            // and easing into the end point.
            t.position = Vector3.Lerp(end, start, delta * delta);

            yield return 0;
        }

        t.position = end;
        rb.isKinematic = false;
        c.isTrigger = false;
        rb.WakeUp();
        _moving = false;
    }
}
