/*
 * Each physics step, stops the attached Rigidbody and puts it to sleep once its linear speed falls
 * below sleepVelocity; angular speed is not tested.
 */
using UnityEngine;

public class RigidbodySleepVelocity : MonoBehaviour
{
    protected Rigidbody _rigidbody;
    protected float _sqrVelocity;

    public float sleepVelocity = 1.0f;

    #region Monobehaviour Methods

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();

        // Squared once here, so later edits to sleepVelocity have no effect.
        _sqrVelocity = sleepVelocity * sleepVelocity;
    }

    private void FixedUpdate()
    {
        if(!_rigidbody)
        {
            return;
        }

        float sqrVel = Vector3.SqrMagnitude( _rigidbody.velocity );

        if(sqrVel < _sqrVelocity)
        {
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
            _rigidbody.Sleep();
        }
    }

    #endregion
}
